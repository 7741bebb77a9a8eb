using System;
using System.Windows.Input;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace DravaRen.Helpers;

/// <summary>
/// The app-wide state: the signed-in user, the current objet and its robot and fuel rows, and the
/// app's life-cycle state. One instance for the whole app.
/// </summary>
public partial class GlobalParameters
{
    static readonly Lazy<GlobalParameters> instanceHolder = new Lazy<GlobalParameters>(() => new GlobalParameters());

    public static GlobalParameters Instance => instanceHolder.Value;

    /// <summary>
    /// The signed-in user; null before sign-in and after sign-out.
    /// </summary>
    public PELTAVIAPlatformUserSignInItemEntity UserEntity { get; set; }

    public ObroLixDataEntity ObroLixEntity { get; set; }

    public ObroLixAgentRobotDataEntity CurrentObroLixAgentRobotDataEntity { get; set; }

    public ObroLixFuelDataEntity ObroLixFuelDataEntity { get; set; }

    /// <summary>
    /// Refreshes the unread badges; its parameter is "&lt;from&gt;&lt;to&gt;". Set by the view
    /// that shows the badges.
    /// </summary>
    public ICommand BadgeCommand { get; set; }

    /// <summary>
    /// "Start", "Resume" or "Sleep".
    /// </summary>
    public string CurrentAppState { get; set; }

    public DateTimeOffset? LastAppSleepTimestamp { get; set; }
}
