/*
 * Lists five editing modes, with Undefine as the default zero value.
 */
namespace DravaRen.Helpers
{
    public enum SelviMexEditingMode { Undefine, Story, TimeLine, ShortStory, SocialStory }
}
