namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public partial class SelviMexDataEntity
    {
        /// <summary>
        /// The book's content as JSON kept in the row itself; text too long for one column goes on
        /// in DataMore (the two are joined before parsing).
        /// </summary>
        public string Data { get; set; }
        public string DataMore { get; set; }
    }
}
