/*
 * Saves a message from the signed-in user as a table entity, first uploading any attached files to
 * blob storage. One lazily created instance exposes SendSimpleMessageAsync, which fills a
 * PELTAVIAMessageDataItemEntity and uploads the files one by one while reporting progress. It then
 * records the files as a JSON DataItem tree in ContentData and writes the entity through
 * ObroLixServiceManager.
 */
using System.Diagnostics;
using DravaRen.Helpers;
using DravaRen.Data;

using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Helpers
{
    public class PELTAVIAMessagingHelper
    {
        /// <summary>
        /// Number of characters stored in Content; the rest of a longer text goes to ContentMore.
        /// </summary>
        private const int msgsizelimit = 32000;


        private PELTAVIAMessagingHelper()
        { 
        }

        private static readonly Lazy<PELTAVIAMessagingHelper> instanceHolder =
          new Lazy<PELTAVIAMessagingHelper>(() => new PELTAVIAMessagingHelper());

        public static PELTAVIAMessagingHelper Instance
        {
            get
            {
                return instanceHolder.Value;
            }
        }

        /// <summary>
        /// Returns the result of the table save, or false when no user is signed in or any step
        /// throws. The progress action receives the 1-based file number, the file count and the
        /// fraction of that file's bytes uploaded.
        /// </summary>
        public async Task<bool> SendSimpleMessageAsync(string msgkind, string status, string tokind,
        string to,
        string message, 
        string messagecontent,
         string messagecontentkind = "Text",
        string? obrolixkind = null, string? obrolixguid = null, 
        DateTimeOffset? duration = null,
                 List<string> files = null,
                                 Action<int, int, double> action = null)
        {
            try
            {
                var signedInUser = GlobalParameters.Instance.UserEntity;
                if (signedInUser != null)
                {
                    var message_entity = new PELTAVIAMessageDataItemEntity(Guid.NewGuid().ToString().ToUpper(), msgkind);
                    message_entity.Status = status;
                    message_entity.Sender = signedInUser.RowKey;// we use the immutable RowKey instead of User Login
                    message_entity.SenderKind = "PELTAVIAUser";

                    message_entity.Receiver = to;
                    message_entity.ReceiverKind = tokind;
                    message_entity.Title = message;

                    // Content is split only below 64000 characters. With 40000 characters, Content
                    // gets the first 32000 and ContentMore the last 8000. At exactly 32000,
                    // ContentMore stays unset. At 64000 or more, Content, ContentMore and
                    // ContentKind all stay unset. A null messagecontent throws here, and the
                    // method returns false.
                    if (messagecontent.Length < 64000)
                    {
                        message_entity.Content = messagecontent.Substring(0, messagecontent.Length < msgsizelimit ? messagecontent.Length : msgsizelimit);
                        if (messagecontent.Length > msgsizelimit)
                            message_entity.ContentMore = messagecontent.Substring(msgsizelimit, messagecontent.Length - msgsizelimit);
                        message_entity.ContentKind = messagecontentkind;
                    }

                    message_entity.ObroLixGuid = obrolixguid;
                    message_entity.ObroLixKind = obrolixkind;
                    message_entity.LinkPELTAVIAMsgGuid = "Root";

                    if (duration.HasValue)
                        message_entity.DurationTimeStamp = duration;

                    if (files != null)
                    {
                        
                        // Parent item whose Items list gets one child per attached file; it is
                        // serialised into ContentData after all uploads.
                        var data = new DataItem
                        {
                            Guid = Guid.NewGuid().ToString().ToUpper(),
                            Name = "MessageContentData",
                            Properties = new Properties(),
                            Items = new List<DataItem>(),
                        };

                        data.Properties.Set<string>("Timestamp", DateTimeOffset.UtcNow.ToString());

                        foreach (var file in files)
                        {
                            string ext = System.IO.Path.GetExtension(file).ToLower();

                            var newdata = new DataItem
                            {
                                Guid = Guid.NewGuid().ToString().ToUpper(),
                                Name = "MessageContentData",
                                Properties = new Properties(),
                                Items = new List<DataItem>(),
                            };                           

                            // The blob name is a new upper-case GUID plus the file's original
                            // extension, so files with the same name do not collide; the original
                            // name is kept in FileName.
                            String path = Guid.NewGuid().ToString().ToUpper() + System.IO.Path.GetExtension(file);
                            var info = new FileInfo(file);                            
                            var info_fileSize = info.Length;

                            newdata.Properties.Set<string>("FileName", System.IO.Path.GetFileName(file));
                            newdata.Properties.Set<string>("FileSize", info_fileSize.ToString());
                            newdata.Properties.Set<string>("BlobContainer", ObroLixServiceManager.PELTAVIAMessageDataContainer);

                            // Each upload is awaited before the next starts, and an exception from
                            // any upload skips the table save and returns false.
                            await ObroLixServiceManager.Instance.UploadFileToContainerAsync(file,
                                        path, ObroLixServiceManager.PELTAVIAMessageDataContainer,
                                        progressHandler: new Progress<long>(finishedBytes =>
                                        {

                                            // IndexOf gives the first match, so a path listed
                                            // twice reports the earlier position for both uploads;
                                            // for the second of three files at half its bytes the
                                            // action gets (2, 3, 0.5).
                                            action?.Invoke(files.IndexOf(file) + 1, files.Count, (double)finishedBytes / info_fileSize);

                                        }));

                            data.Items.Add(newdata);
                        }
                        message_entity.ContentDataKind = "FileData";
                        message_entity.ContentData = DravaRen.Helpers.JsonDataController.GetJSONStringFromData(data);
                    }

                    return await ObroLixServiceManager.Instance.SaveTableDataAsync<PELTAVIAMessageDataItemEntity>(message_entity);
                }
            }
            catch (Exception e)
            {
                // The error is only traced, with class name, message, inner message and stack
                // trace; the caller just sees false.
                System.Diagnostics.Trace.WriteLine($"{this.GetType().Name}= {e.Message}{e.InnerException?.Message} {e.StackTrace}");
            }
            return false;
        }


    }
}
