namespace Renmelor.CSM
{
    /// <summary> What a transition event tells its listeners: which transition, between which nodes, and how far along (0 to 1). </summary>
    public class TransitionEventInfo
    {
        public readonly TransitionProperties properties;
        public readonly ContentNode from;
        public readonly ContentNode to;
        public readonly float t;

        public TransitionEventInfo(TransitionProperties properties, ContentNode from, ContentNode to, float t)
        {
            this.properties = properties;
            this.from = from;
            this.to = to;
            this.t = t;
        }
    }
}
