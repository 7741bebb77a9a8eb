/*
 * Classifies files into broad media categories; Unknown is the default value.
 */
namespace RensaTix.Helpers
{
    public enum FileMediaKind
    {
        Unknown,
        Image,
        Video,
        Audio,
        Document,
        Archive,
        Code
    }

    
}
