namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// A story's tags and private access list (comma-separated), and the object kind/type it is
    /// posted under.
    /// </summary>
    public partial class SelviMexDataEntity
    {
        public string Tags { get; set; }
        public string UserAuthList { get; set; }
        public string ObroLixKind { get; set; }
        public string ObroLixType { get; set; }
    }

    /// <summary>A story member's role in the story.</summary>
    public partial class SelviMexUserDataEntity
    {
        public string Role { get; set; }
    }
}
