// SelviMex Item DataTemplate Selector Class

using DravaRen.Data;


namespace RensaTix.Views.SelviMex

{
  /// <summary>
  /// Chooses the DataTemplate for each book item and writes the item's display sizes onto its view
  /// model. SelviMexResourceDictionary's constructor supplies the templates through the properties
  /// below. Any template left unset is returned as null for the item kinds that map to it.
  /// </summary>
  public class SelviMexItemDataTemplateSelector : DataTemplateSelector
	{
    /// <summary>
    /// Returned only when the item's Name is "EndofDoc"; no other branch of OnSelectTemplate
    /// assigns it.
    /// </summary>
    public DataTemplate EndofBookDataTemplate {get; set; }
    /// <summary>
    /// Also the starting value of the selection, so it is returned for any Name that matches no
    /// case, and for a "BlockSection" whose Kind matches no case.
    /// </summary>
    public DataTemplate GenericBookTitleDataTemplate {get; set; }
    /// <summary>
    /// Chosen for "TitleSection" and "ChapterTitleSection" items only when BookKind is exactly
    /// "ShortStory"; every other BookKind gets the generic title template.
    /// </summary>
    public DataTemplate ShortMediaBookTitleDataTemplate { get; set; }
    public DataTemplate BookChapterDataTemplate { get; set; }
    /// <summary>
    /// Used for "InnerDocSection" items, and for "CollectionSection" items whose Block.ViewType is
    /// "CollectionTypeCompact", missing or unrecognised.
    /// </summary>
    public DataTemplate CollectionDataTemplate {get; set; }
    /// <summary>
    /// Chosen only when a "CollectionSection" item has Block.ViewType "CollectionTypeFull"; that
    /// branch also resizes the social view when the container is a CollectionView.
    /// </summary>
    public DataTemplate CollectionFullModeDataTemplate { get; set; }
    public DataTemplate CollectionTitleDataTemplate { get; set; }
    public DataTemplate FileContainerDataTemplate { get; set; }

    /// <summary>
    /// Image templates are picked for "Image" and "ImageList" blocks by BookKind and, for "Story"
    /// books, by Block.ViewType; this one is the fallback for every unmatched combination,
    /// including "ViewTypeGrid".
    /// </summary>
    public DataTemplate ImageListBlockDataTemplate {get; set; }
    public DataTemplate ImageListBlockSlideDataTemplate {get; set; }
    public DataTemplate ImageListBlockFullListDataTemplate { get; set; }
    public DataTemplate ImageListBlockSortStoryDataTemplate { get; set; }

		/// <summary>
		/// Returned only for a "Video" block outside editor mode in a "Story" book whose
		/// MediaOption.AutoPlay string is exactly "True".
		/// </summary>
		public DataTemplate VideoBlockDataTemplate {get; set; }
    public DataTemplate VideoShortStoryBlockDataTemplate { get; set; }


    public DataTemplate HtmlBlockDataTemplate {get; set; }
    public DataTemplate TextBlockDataTemplate {get; set; }
    public DataTemplate DecoratorBlockDataTemplate { get; set; }
    public DataTemplate HeaderTextBlockDataTemplate { get; set; }
    /// <summary>
    /// Used by every "Video" block in editor mode, by non-autoplay Story videos, by TimeLine and
    /// unmatched book kinds, and by "PDFDocument" blocks.
    /// </summary>
    public DataTemplate CommonBlockDataTemplate {get; set; }
    /// <summary>
    /// Shared by the YouTube spellings, "Webpage", "MapContainer", "SelviMexLink" and "MDXLinkDoc"
    /// blocks.
    /// </summary>
    public DataTemplate CommonBlockDataHorzTemplate {get; set; }

    /// <summary>
    /// Chosen for every "SocialFeedData" block, after its social view size has been set from the
    /// container.
    /// </summary>
    public DataTemplate FeeditemDataTemplate {get; set; }
    public DataTemplate FeeditemDataDeskTopTemplate { get; set; }

    /// <summary>
    /// Works in three passes that all write to the same view model, so later writes win: first it
    /// copies the container's size, then adjusts sizes by BookKind, then picks the template by Name
    /// and Kind, with some branches resizing the social view again. A CarouselView or
    /// CollectionView container drives all sizing; any other container leaves the sizes as they
    /// were on the view model.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
      // Starting with the generic title template means an item whose Name matches no case below
      // still gets a template.
      DataTemplate selectedDataTemplate = GenericBookTitleDataTemplate;
      // The item must be a SelviMexContentViewItemViewModel: any other type throws
      // InvalidCastException here, and a null item passes the cast but fails with
      // NullReferenceException when BookKind is read.
      var DataView = (SelviMexContentViewItemViewModel)item;
      // The container is tested as CarouselView first and CollectionView second; an item shown in
      // any other container gets no size written in this block.
      var mainCarouselParent = container as CarouselView;
      if(mainCarouselParent != null)
      {
        // ViewHeight is read again later by the non-editor ShortStory image and video branches,
        // which take 44 off it for VideoViewHeight.
        DataView.ViewWidth = mainCarouselParent.Width;
        DataView.ViewHeight= mainCarouselParent.Height;

        //Viewmode에서 DataTemplate 선택시 체크해야할것(Social, Timeline, Short)
        DataView.SocialViewHeight = mainCarouselParent.Height;
        DataView.SocialViewWidth = mainCarouselParent.Width;

      }
      else
      {
        // Same four assignments as the carousel branch, so both container kinds start with
        // identical size fields.
        var sampleCollectionParent = container as CollectionView;
        if (sampleCollectionParent != null)
        {
          DataView.ViewWidth = sampleCollectionParent.Width;
          DataView.ViewHeight = sampleCollectionParent.Height;

          DataView.SocialViewHeight = sampleCollectionParent.Height;
          DataView.SocialViewWidth = sampleCollectionParent.Width;
        }
      }
      // BookKind pass; kinds other than "TimeLine", "Social" and "ShortStory" leave the sizes from
      // the first pass untouched.
      switch (DataView.BookKind)
      {
        case "TimeLine":
        case "Social":  
          // In a carousel each post fills the whole container, so the social size is the container
          // size with no aspect ratio applied.
          var BlockViewParent = container as CarouselView;
          if (BlockViewParent != null)
          {
            DataView.SocialViewWidth = BlockViewParent.Width;
            DataView.SocialViewHeight = BlockViewParent.Height;
          }
          else
          {
            var PostIndividualBlockParent = container as CollectionView;
            if (PostIndividualBlockParent != null)
            {
              // In a CollectionView the height follows the post's aspect ratio as a multiple of
              // the container width, e.g. width 360 with "4:3" gives height 360 × 0.75 = 270.
              string PostViewMode=DataItemHelper.GetString(DataView.Data, "Block.PostViewMode");
              switch (PostViewMode)
              {
                // The "4:5" case shares the default branch, so a missing or unrecognised
                // PostViewMode, including null, also gets height = width × 1.25, e.g. 400 → 500.
                case "4:5":
                default:
                  DataView.SocialViewHeight = PostIndividualBlockParent.Width*(1.25);
                  DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                  break;
                case "1:1":
                  DataView.SocialViewHeight = PostIndividualBlockParent.Width*(1);
                  DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                  break;
                case "4:3":
                  DataView.SocialViewHeight = PostIndividualBlockParent.Width*(0.75);
                  DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                  break;
                case "2:1":
                  DataView.SocialViewHeight = PostIndividualBlockParent.Width*(0.5);
                  DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                  break;
                // "ShortViewMode" ignores the width ratio and takes the container's full height
                // instead.
                case "ShortViewMode":
                  DataView.SocialViewHeight = PostIndividualBlockParent.Height;
                  DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                  break; 
              }
            }
          }
          break;
        case "ShortStory":
          // In editor mode a ShortStory item keeps the sizes from the first pass; this break
          // leaves the switch before Height, Width and the media heights are set.
          if (DataView.EditingMode == "Editor")
          {
              break;
          }
          var mainCarouselParent2 = container as CarouselView;
          if (mainCarouselParent2 != null)
          {
            // Outside editor mode a ShortStory item fills the container: Height and Width and both
            // media heights all take the container's dimensions.
            DataView.Height= mainCarouselParent2.Height;
            DataView.Width = mainCarouselParent2.Width;
            DataView.VideoViewHeight = mainCarouselParent2.Height;
            DataView.ImageViewHeight= mainCarouselParent2.Height;
          }
          else
          {
            var ShortStoryCollectionParent = container as CollectionView;
            if (ShortStoryCollectionParent != null)
            {
              DataView.Height = ShortStoryCollectionParent.Height;
              DataView.Width = ShortStoryCollectionParent.Width;
              DataView.VideoViewHeight = ShortStoryCollectionParent.Height;
              DataView.ImageViewHeight= ShortStoryCollectionParent.Height;
            }
          }
          break;
      }
             
      // Name pass, which picks the template; a few cases also recompute SocialViewWidth and
      // SocialViewHeight and so override what the earlier passes wrote.
      switch (DataView.Name)
       {
        case "EndofDoc":
          selectedDataTemplate = EndofBookDataTemplate;
          break;
        case "ChapterTitleSection":
        // Both title names pick between two templates only by whether BookKind is "ShortStory".
        case "TitleSection":
          if(DataView.BookKind=="ShortStory")
          {
            selectedDataTemplate = ShortMediaBookTitleDataTemplate;
          }
          else
          {
            selectedDataTemplate = GenericBookTitleDataTemplate;
          }        
          break;
        case "BookChapterSection":
          selectedDataTemplate = BookChapterDataTemplate;
          break;
        case "InnerDocSection":
          selectedDataTemplate = CollectionDataTemplate;
          break;
        case "CollectionSection":
          selectedDataTemplate = CollectionDataTemplate;
          // Block.ViewType picks the template and Block.ViewMode, read up front, is used only in
          // the full-mode branch.
          var PostViewType = DataItemHelper.GetString(DataView.Data, "Block.ViewType");
          var PostViewMode = DataItemHelper.GetString(DataView.Data, "Block.ViewMode");
          switch (PostViewType)
           {
              case "CollectionTypeCompact":
                selectedDataTemplate = CollectionDataTemplate;
                break;
              case "CollectionTypeFull":
                selectedDataTemplate = CollectionFullModeDataTemplate;
                 
                // Only a CollectionView container is resized here; in a CarouselView the full-mode
                // template keeps the social size from the earlier passes.
                var PostIndividualBlockParent = container as CollectionView;
                if (PostIndividualBlockParent != null)
                {
                  switch (PostViewMode)
                  {
                    case "ViewMode45Chip":
                    // Unknown or missing view modes fall to the 4:5 ratio, e.g. container width
                    // 300 gives height 375.
                    default:
                      DataView.SocialViewHeight = PostIndividualBlockParent.Width*(1.25);
                      DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                      break;
                    case "ViewMode11Chip":
                      DataView.SocialViewHeight = PostIndividualBlockParent.Width*(1);
                      DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                      break;
                    case "ViewMode43Chip":
                      DataView.SocialViewHeight = PostIndividualBlockParent.Width*(0.75);
                      DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                      break;
                    case "ViewMode21Chip":
                      DataView.SocialViewHeight = PostIndividualBlockParent.Width*(0.5);
                      DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                      break;
                    case "ViewModeStoryModeChip":
                      DataView.SocialViewHeight = PostIndividualBlockParent.Height;
                      DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                      break; 
                    case "ViewModeFullModeChip":
                      // Full mode is the only case that writes no numeric height: SocialViewHeight
                      // becomes NaN while the width still tracks the container.
                      DataView.SocialViewHeight = Double.NaN;
                      DataView.SocialViewWidth = PostIndividualBlockParent.Width;
                      break; 
                  }
                }
                break;
          }
          break;
        case "CollectionSectionTitle":
          selectedDataTemplate = CollectionTitleDataTemplate;
          break;
        case "InnerDocSectionTitle":
          selectedDataTemplate = CollectionTitleDataTemplate;
          break;
        // Block sections pick by Kind; a Kind with no case keeps the generic title template set at
        // the start.
        case "BlockSection":
          switch (DataView.Kind)
          {
            case "SocialFeedData":
              // A feed block in a carousel is sized to the whole container, repeating the
              // first-pass values.
              var feedCarouselParent = container as CarouselView;
              if(feedCarouselParent != null)
              {
                DataView.SocialViewWidth = feedCarouselParent.Width;
                DataView.SocialViewHeight = feedCarouselParent.Height;
              }
              else
              {
                var BlockViewParent = container as CollectionView;
                if (BlockViewParent != null)
                {
                  var FeedPostViewMode = DataItemHelper.GetString(DataView.Data, "Block.PostViewMode");

                  // Ratio table matches the TimeLine/Social one above, e.g. width 320 with "2:1"
                  // gives height 160; missing or unknown modes take 1.25.
                  switch (FeedPostViewMode)
                  {
                    case "4:5":
                    default:
                      DataView.SocialViewHeight = BlockViewParent.Width*(1.25);
                      DataView.SocialViewWidth = BlockViewParent.Width;
                      break;
                    case "1:1":
                      DataView.SocialViewHeight = BlockViewParent.Width*(1);
                      DataView.SocialViewWidth = BlockViewParent.Width;
                      break;
                    case "4:3":
                      DataView.SocialViewHeight = BlockViewParent.Width*(0.75);
                      DataView.SocialViewWidth = BlockViewParent.Width;
                      break;
                    case "2:1":
                      DataView.SocialViewHeight = BlockViewParent.Width*(0.5);
                      DataView.SocialViewWidth = BlockViewParent.Width;
                      break;
                    case "ShortViewMode":
                      DataView.SocialViewHeight = BlockViewParent.Height;
                      DataView.SocialViewWidth = BlockViewParent.Width;
                      break; 
                  }
                }
              }    

              // Assigned after the sizing, so a feed block gets this template whatever its
              // container is.
              selectedDataTemplate = FeeditemDataTemplate;
              break;
            case "FileContainer":
              selectedDataTemplate = FileContainerDataTemplate;
              break;

             // Editor and viewer branches choose the same templates; the viewer branch differs
             // only in also setting VideoViewHeight for ShortStory books.
             case "Image":
             case "ImageList":
              if (DataView.EditingMode == "Editor")
              {
                  selectedDataTemplate = ImageListBlockDataTemplate;

                  // BookKind chooses the image template; only "Story" books look further at the
                  // block's view type.
                  switch (DataView.BookKind)
                  {
                    case "ShortStory":
                      selectedDataTemplate = ImageListBlockSortStoryDataTemplate;
                      break;
                    case "TimeLine":
                      selectedDataTemplate = ImageListBlockDataTemplate;
                      break;
                    case "Social":
                      selectedDataTemplate = ImageListBlockDataTemplate;
                      break;
                    case "Story":
                      selectedDataTemplate = ImageListBlockDataTemplate;

                      var ImageViewType = DataItemHelper.GetString(DataView.Data, "Block.ViewType");
                      var ImageViewMode = DataItemHelper.GetString(DataView.Data, "Block.ViewMode");

                      // "ViewTypeGrid" and any unrecognised view type keep
                      // ImageListBlockDataTemplate; only Slide and List replace it.
                      switch (ImageViewType)
                      {
                        //  Grid Image Datatemplate 
                        case "ViewTypeGrid":
                          break;
                        //  Slider Image Datatemplate 
                        case "ViewTypeSlide":
                          selectedDataTemplate = ImageListBlockSlideDataTemplate;
                        
                      
                          // Slides are sized only inside a CollectionView, using the
                          // Block.ViewMode ratio, e.g. width 400 with "ViewMode11Chip" gives a 400
                          // × 400 slide.
                          var ImageSlidePostIndividualBlockParent = container as CollectionView;
                          if (ImageSlidePostIndividualBlockParent != null)
                          {
                            switch (ImageViewMode)
                            {
                              case "ViewMode45Chip":
                              default:
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(1.25);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewMode11Chip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(1);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewMode43Chip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(0.75);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewMode21Chip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(0.5);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewModeStoryModeChip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Height;
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break; 
                            }
                          }
                          break;
                        //  Full List Image Datatemplate 
                        case "ViewTypeList":
                          selectedDataTemplate = ImageListBlockFullListDataTemplate;
                          break;
                      }

                      break;
                    default:
                      selectedDataTemplate = ImageListBlockDataTemplate;
                      break;

                  } 

              }
              else
              {
                  switch (DataView.BookKind)
                  {
                    case "ShortStory":
                      // VideoViewHeight becomes ViewHeight less 44, e.g. a ViewHeight of 800 gives
                      // 756, overwriting the full container height written in the BookKind pass.
                      DataView.VideoViewHeight = DataView.ViewHeight - 44.0;
                      selectedDataTemplate = ImageListBlockSortStoryDataTemplate;
                      break;
                    case "TimeLine":
                      selectedDataTemplate = ImageListBlockDataTemplate;
                      break;
                    case "Social":
                      selectedDataTemplate = ImageListBlockDataTemplate;
                      break;
                    case "Story":
                      selectedDataTemplate = ImageListBlockDataTemplate;
                      var ImageViewType = DataItemHelper.GetString(DataView.Data, "Block.ViewType");
                      var ImageViewMode = DataItemHelper.GetString(DataView.Data, "Block.ViewMode");

                      // Same view-type choice as in editor mode: Grid and unrecognised types keep
                      // the default image template.
                      switch (ImageViewType)
                      {
                        //  Grid Image Datatemplate 
                        case "ViewTypeGrid":
                          break;
                        //  Slider Image Datatemplate 
                        case "ViewTypeSlide":
                          selectedDataTemplate = ImageListBlockSlideDataTemplate;
                          
                          // Slide sizing matches the editor branch; with no CollectionView
                          // container the social size stays as the first pass set it.
                          var ImageSlidePostIndividualBlockParent = container as CollectionView;
                          if (ImageSlidePostIndividualBlockParent != null)
                          {
                            switch (ImageViewMode)
                            {
                              case "ViewMode45Chip":
                              default:
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(1.25);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewMode11Chip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(1);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewMode43Chip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(0.75);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewMode21Chip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Width*(0.5);
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break;
                              case "ViewModeStoryModeChip":
                                DataView.SocialViewHeight = ImageSlidePostIndividualBlockParent.Height;
                                DataView.SocialViewWidth = ImageSlidePostIndividualBlockParent.Width;
                                break; 
                            }
                          }
                          break;
                        //  Full List Image Datatemplate 
                        case "ViewTypeList":
                          selectedDataTemplate = ImageListBlockFullListDataTemplate;
                          break;
                      }


                      break;
                    default:
                      selectedDataTemplate = ImageListBlockDataTemplate;
                      break;
                  }   
              }          

              break;
            // In editor mode every video uses the common block template; outside it, ShortStory
            // books and autoplay Story videos get dedicated templates.
            case "Video":
              if (DataView.EditingMode == "Editor")
              {
                
                selectedDataTemplate = CommonBlockDataTemplate;
                  switch (DataView.BookKind)
                  {
                    case "ShortStory":
                      selectedDataTemplate = CommonBlockDataTemplate;
                      break;
                    case "TimeLine":
                      selectedDataTemplate = CommonBlockDataTemplate;
                      break;
                    case "Social":
                      selectedDataTemplate = CommonBlockDataTemplate;
                      break;
                    case "Story":
                      selectedDataTemplate = CommonBlockDataTemplate;
                      // Story videos in editor mode still compute the social size from
                      // Block.ViewMode when shown in a CollectionView.
                      var ViewType = DataItemHelper.GetString(DataView.Data, "Block.ViewType");
                      var ViewMode = DataItemHelper.GetString(DataView.Data, "Block.ViewMode");

                      var VideoPostIndividualBlockParent = container as CollectionView;
                          if (VideoPostIndividualBlockParent != null)
                          {
                            switch (ViewMode)
                            {
                              // Missing or unknown view modes fall to width × 1.25, e.g. width 360
                              // gives 450.
                              case "ViewMode45Chip":
                              default:
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(1.25);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewMode11Chip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(1);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewMode43Chip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(0.75);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewMode21Chip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(0.5);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewModeStoryModeChip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Height;
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break; 
                            }
                          }
                      break;
                    default:
                      selectedDataTemplate = CommonBlockDataTemplate;
                      break;

                  }  
              }
              else
              {
                  // Outside editor mode a "Social" BookKind has no case of its own and falls to
                  // the default common template.
                  switch (DataView.BookKind)
                  {
                    case "ShortStory":
                      // As with images, the ShortStory video height is ViewHeight less 44,
                      // replacing the container height set earlier.
                      DataView.VideoViewHeight = DataView.ViewHeight - 44.0;
                      selectedDataTemplate = VideoShortStoryBlockDataTemplate;
                      break;
                    case "TimeLine":
                      selectedDataTemplate = CommonBlockDataTemplate;
                      break;
                    case "Story":
                      // The comparison is exact and case-sensitive, so "true" or a missing value
                      // selects the common template.
                      if(DataItemHelper.GetString(DataView.Data, "MediaOption.AutoPlay") == "True") selectedDataTemplate = VideoBlockDataTemplate; else selectedDataTemplate = CommonBlockDataTemplate;
                      var ViewType = DataItemHelper.GetString(DataView.Data, "Block.ViewType");
                      var ViewMode = DataItemHelper.GetString(DataView.Data, "Block.ViewMode");
                      // Sizing runs after the template choice and does not depend on it; both
                      // autoplay and non-autoplay Story videos get the ratio-based social size.
                      var VideoPostIndividualBlockParent = container as CollectionView;
                          if (VideoPostIndividualBlockParent != null)
                          {
                            switch (ViewMode)
                            {
                              case "ViewMode45Chip":
                              default:
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(1.25);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewMode11Chip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(1);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewMode43Chip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(0.75);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewMode21Chip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Width*(0.5);
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break;
                              case "ViewModeStoryModeChip":
                                DataView.SocialViewHeight = VideoPostIndividualBlockParent.Height;
                                DataView.SocialViewWidth = VideoPostIndividualBlockParent.Width;
                                break; 
                            }
                          }
                      break;
                    default:
                      selectedDataTemplate = CommonBlockDataTemplate;
                      break;

                  }   
              }
              break;
            // Both spellings of the Kind select the same horizontal template, so data carrying
            // either value renders alike.
            case "YouttubeVideo":
            case "YoutubeVideo":
              selectedDataTemplate = CommonBlockDataHorzTemplate;
              break;

            case "Webpage":
              selectedDataTemplate = CommonBlockDataHorzTemplate;
              break;
            case "HTMLText":
              selectedDataTemplate = HtmlBlockDataTemplate;
              break;
            case "PDFDocument":
              selectedDataTemplate = CommonBlockDataTemplate;
              break;
            case "Text":
              selectedDataTemplate = TextBlockDataTemplate;
              break;
            case "Decorator":
              selectedDataTemplate = DecoratorBlockDataTemplate;
              break;

            case "HeaderText":
              selectedDataTemplate = HeaderTextBlockDataTemplate;
              break;
            
            // Map and link kinds share the horizontal common layout with web pages and YouTube
            // blocks.
            case "MapContainer":
            case "SelviMexLink":
            case "MDXLinkDoc":
              selectedDataTemplate = CommonBlockDataHorzTemplate;
              break;

          }
          break;
      }

      // Returns whichever template the last matching assignment set; if none matched, the generic
      // title template from the start is returned.
      return selectedDataTemplate;

		}
	}
}
