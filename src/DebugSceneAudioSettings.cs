/*
 * Reads the FMOD low-level system's output type and DSP buffer settings once on Awake and writes
 * them as three lines into the assigned Text.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class DebugSceneAudioSettings : AbstractMonoBehaviour
{
    [SerializeField] private Text _text;

    protected override void Awake()
    {
        base.Awake();
        uint bufferLength    = 0;
        int  numBuffers      = 0;
        FMOD.OUTPUTTYPE type = FMOD.OUTPUTTYPE.AUTODETECT;

        RuntimeManager.LowlevelSystem.getDSPBufferSize(out bufferLength, out numBuffers);
        // type must be assigned before it can be passed by ref; the reported output type then
        // replaces the starting value.
        RuntimeManager.LowlevelSystem.getOutput(ref type);
        _text.text  = "Output type: " + type.ToString() + "\n";
        _text.text += "Buffer size: "  + bufferLength.ToString() + "\n";
        _text.text += "Number of buffers: " + numBuffers.ToString();
    }
}
