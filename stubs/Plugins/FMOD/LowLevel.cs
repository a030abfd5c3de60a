// Stand-in for the FMOD core API (FMOD): the low-level system's output settings; nothing is heard, so its output is NOSOUND.
namespace FMOD
{
    public enum RESULT
    {
        OK
    }

    public enum OUTPUTTYPE
    {
        AUTODETECT,
        UNKNOWN,
        NOSOUND
    }

    public class System
    {
        // FMOD's default mixer buffers: four of 1024 samples each.
        private readonly uint _dspBufferLength = 1024;
        private readonly int _dspNumBuffers = 4;
        private readonly OUTPUTTYPE _output = OUTPUTTYPE.NOSOUND;

        public RESULT getDSPBufferSize(out uint bufferlength, out int numbuffers)
        {
            bufferlength = _dspBufferLength;
            numbuffers = _dspNumBuffers;
            return RESULT.OK;
        }

        public RESULT getOutput(ref OUTPUTTYPE output)
        {
            output = _output;
            return RESULT.OK;
        }
    }
}
