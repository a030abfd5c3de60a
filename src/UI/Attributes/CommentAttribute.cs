/*
 * Property attribute holding comment text and an addSpace flag, which stays false unless the
 * two-argument constructor sets it.
 */
using UnityEngine;


public class CommentAttribute : PropertyAttribute
{
    public readonly string text;
    public bool addSpace;

    public CommentAttribute(string comment)
    {
        text = comment;
        addSpace = false;
    }

    public CommentAttribute(string comment, bool addSpace)
    {
        text = comment;
        this.addSpace = addSpace;
    }
}
