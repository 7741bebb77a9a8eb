using FFImageLoading.Maui;
using Syncfusion.Maui.ProgressBar;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Syncfusion.Maui.Buttons;
using System.Runtime.ExceptionServices;
using CyreNor;
using CyreNor.Controls;
using RensaTix.Views.Common;
using CommonLib;
using CommonLib.Common;
using CommonLib.Model;
using CommonLib.MultiLang;
using CommonLib.Service;
using CommonLib.Source;
using MetadataExtractor;
using Microsoft.Extensions.DependencyInjection;

namespace RensaTix.Views.SelviMex.Viewer;

/******************************************
 * 페이지 이동 파라메타 :
 * Cloud Table ReportModel 
 * 
 * 주요 필드 :
 * RPT_NO       : 문서고유 번호 
 * PARA_TEXT    : 파라메타 기본문자 
 * PARA_TEXT1~4 : 파라메타 문자 1 ~ 4
 * ****************************************/
public partial class ImageViewPage : ContentPage , IDisposable
{
	ReportModel para;
	ImageViewPageModel viewModel;

	public ImageViewPage()
	{
		InitializeComponent();
		// 파라메타 초기화 
		// 리포트 페이지용 
		para = new ReportModel();
		// The bottom-sheet rows and the Appearing and Disappearing behaviors bind to this page's
		// BindingContext, so the view model must be set here.
		BindingContext = viewModel = new ImageViewPageModel(new PageNavigationService(this));
	}
    
	//***********************************************************
	// 스케줄 수정 파라메타 
	//***********************************************************
	public void SetPara(ReportModel para)
    {
		// This replaces the empty ReportModel made in the constructor.
		this.para = para;
    }    

    public void Dispose()
    {
		// Each resource is nulled after release, so a second Dispose skips the parts already
		// cleared.
		if (dataTransferGrid != null)
		{
			dataTransferGrid.Children.Clear();
			dataTransferGrid = null;
		}
		if (mediaTimer != null)
		{
			mediaTimer.Stop();
			// Unhook the handler before disposing so a late tick cannot reach this page.
			mediaTimer.Tick -= Wmp_PositionChanged;
			mediaTimer.Dispose();
			mediaTimer = null;
		}
		if (mediaPlayer != null)
		{
			if (mediaPlayer.IsPlaying)
				mediaPlayer.Pause();
			mediaPlayer?.Dispose();
			mediaPlayer = null;
		}
		//---------------------
		// 레이아웃 리소스 정리 
		//----------------------
		viewModel?.ResetLayout();
		// The view model is not set by every constructor, so it may be null here.
		viewModel?.ClearAllLayoutItems();
    }
}
