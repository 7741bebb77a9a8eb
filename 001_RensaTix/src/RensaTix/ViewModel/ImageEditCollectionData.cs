/*
 * Holds one image edit entry as a mutable set of properties, pairing original and updated location
 * and file strings with an action, content type, blob container, texts and a DataItem; it carries
 * no logic of its own.
 */
using RensaTix.Helpers;
using RensaTix.Model;
using RensaTix.Views.Common;
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MetadataExtractor;
using System;
using System.IO;
using System.Net.Http.Json;
using System.Reflection.Metadata;
using System.Runtime.ConstrainedExecution;

namespace RensaTix.ViewModel
{
    public partial class ImageEditCollectionData
    {
        public string Guid { get; set; }
        public string Action { get; set; }
        public string Localtion { get; set; }
        public string UpdateLocaltion { get; set; }
        public string File { get; set; }
        public string UpdatedFile { get; set; }
        public string ContentType { get; set; }
        public string BlobContainer { get; set; }
        public string TitleText { get; set; }
        public string DescriptionText { get; set; }
        public DravaRen.Data.DataItem Data { get; set; }
        /// <summary>
        /// Leaves every property at its default, so the strings and Data start as null until set.
        /// </summary>
        public ImageEditCollectionData() 
        {
        }
    }

}
