// Namespaces that some files import (`using X;`) but of which they use nothing: the code that was in
// them is not part of this project. A using directive needs its namespace to exist, and an empty
// `namespace X { }` declares nothing that it can see, so each one holds a single internal placeholder.

namespace Daldavel.Audio
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace UnityEngine.Utility
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace ExtensionMethods
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Characters.Player
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Puzzles.ClickSequence
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Puzzles.Button
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Systems.InformationBox
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Renmelor.UIToolkit
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Levels.Shared.Dialogue
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Levels.Minigames.Electronic
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Levels.Minigames.Work.Items
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace Levels.Minigames.Work.Stores
{
    internal static class NamespaceDeclaration
    {
    }
}
