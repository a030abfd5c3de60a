namespace Renmelor.CSM
{
    /// <summary> Which transition a node uses to reach the next (or previous) one. </summary>
    public enum TransitionType
    {
        Pan,
        Custom
    }
}
