// Stand-in for I2.Loc.TermData and its translation tags (I2 Localization): one term and its translation
// in each of the game's languages, in their order.
namespace I2.Loc
{
    // The game's data carries no input- or plural-specific variants, so Any is the one tag it asks for.
    public enum eTransTag_Input
    {
        Any
    }

    public enum eTransTag_Plural
    {
        Any
    }

    public class TermData
    {
        public string Term;
        public string[] Languages;

        public string GetTranslation(int idx, eTransTag_Input input, eTransTag_Plural plural)
        {
            return idx >= 0 && idx < Languages.Length ? Languages[idx] : null;
        }
    }
}
