/*
 * Sets up the level in Awake. Every node's outgoing transition reports to shared handlers, the
 * first panel with an enabled background color sets the camera color, active panels are laid out
 * along x, and the flip clock gets its starting place and time. When a transition starts, the
 * destination panel decides two things: whether the camera color blends toward its color over the
 * transition's updates, and, on pan transitions, whether the clock moves between the two panels
 * and animates to that panel's time. Pressing the end button completes the level.
 */
using Renmelor.CSM;
using Levels.Shared.Dialogue;
using UnityEngine;
using UnityEngine.Events;

namespace Levels.Adulthood3
{
    public class Adulthood3Level : AbstractLevel
    {
        [SerializeField] ContentSequence _contentSequence;
        [SerializeField] AbstractAdulthood3LevelPanel[] _panels;
        [SerializeField] Systems.FlipClock.FlipClock _flipClock;
        [SerializeField] NavButton _endButton;

        [SerializeField] bool _applyBackgroundColor;

        [Space(10)]
        [SerializeField] float _panelSpacing = 1;

        public float PanelSpacing { get { return _panelSpacing; } }
        public ContentSequence ContentSequence { get { return _contentSequence; } }

        bool _lerpColor;
        Color _startColor;
        Color _endColor;

        protected override void Awake()
        {
            base.Awake();

            foreach(var node in _contentSequence.Nodes)
            {
                node.ToNext.OnStartEvent.AddListener(OnNodeTransitionStart);
                node.ToNext.OnUpdateEvent.AddListener(OnNodeTransitionUpdate);
                node.ToNext.OnEndEvent.AddListener(OnNodeTransitionEnd);
            }

            foreach(var node in _contentSequence.Nodes)
            {
                var panel = node.node.GetComponent<AbstractAdulthood3LevelPanel>();
                if(panel != null)
                {
                    if(panel.BackgroundColor.enabled)
                    {
                        Camera.main.backgroundColor = panel.BackgroundColor.value;
                        // Only the first match applies; the break ends the search.
                        break;
                    }
                }
            }

            // Inactive panels take no slot, and a panel with IgnoreSpacing shares the previous
            // panel's slot: with spacing 1 and active panels A, B (ignoring spacing), C, both A
            // and B sit at x 0 and C sits at x 1.
            var activePanelIndex = 0;
            for(int i=0; i<_panels.Length; i++)
            {
                if(_panels[i].gameObject.activeInHierarchy)
                {
                    if(_panels[i].IgnoreSpacing)
                    {
                        activePanelIndex--;
                    }
                    _panels[i].transform.SetPosition(activePanelIndex * _panelSpacing, 0, 0);
                    activePanelIndex++;
                }
            }

            _flipClock.transform.position = new Vector3(-2, 0, 0);
            _flipClock.SetTime(7, 15);
            
        }

        protected override void Start()
        {
            base.Start();
            _endButton.OnClickEvent += OnEndButtonPressed;
        }

        private void OnEndButtonPressed()
        {
            CompleteLevel();
        }

        void OnNodeTransitionStart(TransitionEventInfo transitionInfo)
        {
            var panel = transitionInfo.to.GetComponent<AbstractAdulthood3LevelPanel>();

            if(panel != null)
            {
                if(_applyBackgroundColor)
                {
                    // The blend starts from whatever color the camera shows now, not the source
                    // panel's setting.
                    _startColor = Camera.main.backgroundColor;
                    _endColor = panel.BackgroundColor.value;
                    // _lerpColor only turns on here and OnNodeTransitionEnd turns it off, so a
                    // panel with a disabled color leaves the camera color unchanged.
                    if(panel.BackgroundColor.enabled)
                    {
                        _lerpColor = true;
                    }
                }
                
                if(panel.ClockTime.enabled && transitionInfo.properties.type == TransitionType.Pan)
                {
                    var panTransition = transitionInfo.properties.GetTransition() as PanTransition;

                    //set clock position to center of transition
                    //call FlipClock.AnimateTo with minute duration and speed
                    
                    var hour = (byte)panel.ClockTime.value.x;
                    var minute = (byte)panel.ClockTime.value.y;

                    _flipClock.transform.position = Vector3.Lerp(transitionInfo.from.transform.position, transitionInfo.to.transform.position, 0.5f);
                    // Centered halfway between the two panels, with z then set to 0.2.
                    _flipClock.transform.SetPosition(z: 0.2f);
                    int totalMinutes = Systems.FlipClock.FlipClock.HourAndMinuteToTotalMinutes(hour, minute);

                    // The clock is set thirty minutes before the target so AnimateTo runs it
                    // forward to the target.
                    _flipClock.TotalMinutes = totalMinutes - 30;

                    // With a 2.3 s pan, the two timing arguments come to about 0.77 s and 0.5 s.
                    _flipClock.AnimateTo(totalMinutes, panTransition.duration / 3f, panTransition.duration / 4.6f, Easing.Type.SineOut);
                }
            }
        }

        void OnNodeTransitionUpdate(TransitionEventInfo transitionInfo)
        {
            if(_lerpColor)
            {
                Camera.main.backgroundColor = Color.Lerp(_startColor, _endColor, transitionInfo.t);
            }
        }

        void OnNodeTransitionEnd(TransitionEventInfo transitionInfo)
        {
            _lerpColor = false;
        }
    }
}
