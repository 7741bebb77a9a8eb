namespace RensaTix.ViewModel
{
    /// <summary>
    /// The kinds of story (book) and of the parts a story is made of.
    /// </summary>
    public enum SelviMexKindEnum
    {
        StoryBook,
        ShortStoryBook,
        TimelineBook,
        SocialStoryBook,
        NovelBook,
        WebBook,
        LightNovelBook,
        TreatiseBook,
        SelviMex,
        SelviMexItem,
        SelviMexChapter,
        SelviMexBlock,
    }
}
