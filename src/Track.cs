/// <summary>
/// Serializable track record holding a style, a numeric id and a name, with both a field-setting
/// constructor and an empty one.
/// </summary>
[System.Serializable]
public class Track {
	[System.Serializable]
	public enum TrackStyle {Jazz, Rock, Pop};
	public TrackStyle style;
	public int id;
	public string name;

	public Track(TrackStyle trackStyle, int trackID, string trackName){
		style = trackStyle;
		id = trackID;
		name = trackName;
	}

	public Track(){
	}
}
