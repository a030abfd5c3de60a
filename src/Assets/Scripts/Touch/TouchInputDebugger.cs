/*
 * Draws an on-screen IMGUI panel that shows the device name and DPI, followed by one block per
 * managed touch slot with its TouchInfo values grouped into state, time, position, pressure,
 * angles and radius. Slots that are not active this frame are drawn at 30% alpha. The manager
 * reference must be assigned in the inspector; without it only a notice is shown.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class TouchInputDebugger : AbstractMonoBehaviour
{
    const float PADDING = 5f;

#region player

    [SerializeField]
    TouchInputManager _manager;
    
#endregion player

#region unity callbacks

    protected override void Awake()
    {
        base.Awake();

        // The panel is built entirely with GUILayout calls in OnGUI.
        useGUILayout = true;
    }

    void OnGUI()
    {
        if(_manager == null)
        {
            GUILayout.Label("TouchInputManager not found in Scene");
            return;
        }

        // The layout area fills the screen inset by PADDING on every side.
        var rect = new Rect(PADDING, PADDING, Screen.width - PADDING * 2, Screen.height - PADDING * 2);
        GUILayout.BeginArea(rect);

        DrawDeviceInfo();

        DrawManagedTouches();

        GUILayout.EndArea();
    }

#endregion unity callbacks

#region draw

    void DrawDeviceInfo()
    {
        GUILayout.Label("Device Info");
        GUILayout.Label("Name: " + SystemInfo.deviceName);
        // Shows Unity's raw Screen.dpi next to the manager's GetDPI value so the two can be
        // compared.
        GUILayout.Label("DPI: " + Screen.dpi + " (" + TouchInputManager.GetDPI() + ")");

        Separator();
    }
    
    void DrawManagedTouches()
    {
        // Walks every slot up to MaxTouches, including inactive ones, which is why the alpha is
        // switched per slot.
        for (int i = 0; i < _manager.MaxTouches; i++)
        {
            var touch = _manager.GetTouch(i);

            if(touch.active)
            {
                GUI.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                GUI.color = new Color(1f, 1f, 1f, 0.3f);
            }
            
            //state

            GroupLabel("Input.touches[" + i + "]");

            GUILayout.BeginHorizontal();
            PropertyLabel("finger ID", touch.fingerId);
            PropertyLabel("tap count", touch.tapCount);
            PropertyLabel("phase", "TouchPhase." + touch.phase);
            PropertyLabel("type:", "TouchType." + touch.type);
            PropertyLabel("drag state", touch.dragState);
            PropertyLabel("long press state", touch.longPressState);
            GUILayout.EndHorizontal();

            GroupLabel("Time");
            // The negative space pulls the row up under its group label and partly cancels the 10
            // units that GroupLabel adds.
            GUILayout.Space( - 10);
            GUILayout.BeginHorizontal();
            PropertyLabel("start", touch.startTime);
            PropertyLabel("end", touch.endTime);
            PropertyLabel("lifetime", touch.lifetime);
            GUILayout.EndHorizontal();

            GroupLabel("Position");
            GUILayout.Space( - 10);
            GUILayout.BeginHorizontal();
            PropertyLabel("start", touch.startPosition);
            PropertyLabel("current", touch.position);
            PropertyLabel("delta", touch.deltaPosition);
            PropertyLabel("lifetime distance", touch.lifetimeDistance);
            PropertyLabel("lifetime delta", touch.lifetimeDeltaPosition);
            GUILayout.EndHorizontal();

            GroupLabel("Pressure");
            GUILayout.Space( - 10);
            GUILayout.BeginHorizontal();
            PropertyLabel("current", touch.pressure);
            PropertyLabel("max", touch.maximumPossiblePressure);
            GUILayout.EndHorizontal();

            GroupLabel("Angles");
            GUILayout.Space( - 10);
            GUILayout.BeginHorizontal();
            PropertyLabel("azimuth", touch.azimuthAngle);
            PropertyLabel("altitude", touch.altitudeAngle);
            GUILayout.EndHorizontal();

            GroupLabel("Radius");
            GUILayout.Space( - 10);
            GUILayout.BeginHorizontal();
            PropertyLabel("current", touch.radius);
            PropertyLabel("variance", touch.radiusVariance);
            GUILayout.EndHorizontal();
            
            Separator();

            // Resets the colour so that later GUI drawing is not tinted by the last slot's alpha.
            GUI.color = GUI.contentColor;
        }
    }

    void GroupLabel(string text)
    {
        GUILayout.Space(10);
        GUILayout.Label(text, GUILayout.ExpandHeight(false));
    }

    void PropertyLabel(string name, object value)
    {
        // Puts the name and value on two lines, in a label whose width is clamped between 100 and
        // 250.
        GUILayout.Label(name + ":\r\n" + value.ToString(), GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false), GUILayout.MinWidth(100), GUILayout.MaxWidth(250));
    }

    void Separator()
    {
        GUILayout.Space(10);
        // An empty box 10 high acts as a visible divider bar.
        GUILayout.Box("", GUILayout.Height(10));
        GUILayout.Space(10);
    }
#endregion draw
}
