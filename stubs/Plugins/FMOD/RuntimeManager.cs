// Stand-in for FMODUnity.RuntimeManager (FMOD for Unity): the one Studio system and low-level system of the game.
namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = new FMOD.Studio.System();

        public static FMOD.System LowlevelSystem { get; } = new FMOD.System();
    }
}
