/// <summary>
/// Receiver of the timed events of a video (TextAsset "Movies/&lt;video&gt;Events[_&lt;lang&gt;]", a
/// List&lt;VideoEvent&gt;). Each event names a public method of the receiver and gives its
/// parameters as strings; MAUVideoController calls them by reflection on its own type as the video
/// reaches each event's time, so nothing is called through this interface and it declares no
/// member.
/// </summary>
public interface IMAUVideoEventsHandler
{
}
