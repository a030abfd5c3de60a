/*
 * Forwards touches on its own GameObject to another Touchable by registering the pair in
 * Touchable's static map. Setting Target removes the old mapping and adds the new one; a null
 * target leaves the object unmapped.
 */
using UnityEngine;

public sealed class TouchableRelay :
    AbstractMonoBehaviour
{
    [SerializeField]
    private Touchable _target;

    protected override void Start()
    {
        base.Start();

        if(Target != null)
        {
            Touchable.RegisterRelay(this);
        }
    }

    public Touchable Target
    {
        get
        {
            return _target; 
        }
        set
        {
            UpdateTarget(value);
        }
    }

    void UpdateTarget(Touchable newTarget)
    {
        if(newTarget == Target)
        {
            return;
        }

        if(Target != null)
        {
            Touchable.UnregisterRelay(this);
        }

        _target = newTarget;

        if(newTarget != null)
        {
            Touchable.RegisterRelay(this);
        }
    }
}
