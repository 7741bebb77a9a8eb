/*
 * Holds what one list item shows: cover image, title, description, date, and the user's name and
 * thumbnail. It also keeps the source table entity and the command parameters for click, long
 * press and a more menu. The properties are plain auto-properties, so assigning them raises no
 * change notification even though the class derives from ObservableObject; set them before the
 * binding reads them.
 */
using System;

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// ObroLix 共通
    /// </summary>
    public class ObroLixItemViewModel : ObservableObject
    {
        /// <summary>
        /// Leaves every property null until the caller assigns it.
        /// </summary>
        public ObroLixItemViewModel()
        {
        }

        public ObroLixItemViewModel(ObroLixItemDataEntity entity)
        {
        }

        #region プロパティー

        public string ObjetItemKind { get; set; }
        public string SelviMexGuid { get; set; }
        public ImageSource CoverImage { get; set; }
        public string TitleText { get; set; }
        public string Descriptionext { get; set; }
        public string Date { get; set; }
        public string UserName { get; set; }

        public ImageSource UserThumbnailImage { get; set; }
        /// <summary>
        /// No code here keeps this entity in step with the display strings, so replacing Entity
        /// leaves TitleText and the other fields unchanged.
        /// </summary>
        public ObroLixItemDataEntity Entity { get; set; }

        public string Guid { get; set; }

        #endregion

        /// <summary>
        /// クリック
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// クリックのパラメータ
        /// </summary>
        public CommandParamData CommandParam{ get; set; }

        /// <summary>
        /// 長押しのパラメータ
        /// </summary>
        public CommandParamData LongPressCommandParam { get; set; }

        /// <summary>
        /// More botton parameter
        /// </summary>
        public CommandParamData MoreMneuCommandParam { get; set; }
    }
}
