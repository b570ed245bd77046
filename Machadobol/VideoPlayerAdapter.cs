using UnityEngine;
using System.Collections;

/// <summary>
/// Plays full-screen movies one after another, telling listeners when playback starts and ends.
/// </summary>
public static class VideoPlayerAdapter
{
	public delegate void OnVideoPlaybackEventHandler(bool playback);
	public static event OnVideoPlaybackEventHandler OnVideoPlayback;

	/// <summary>
	/// The returned task runs until the last movie is over; skippable movies end on a touch.
	/// </summary>
	public static Task PlayMovieSequence(bool skippable, string[] movies)
	{
		return new Task(PlayMovies(skippable, movies));
	}

	private static IEnumerator PlayMovies(bool skippable, string[] movies)
	{
		if(OnVideoPlayback != null)
			OnVideoPlayback(true);

		FullScreenMovieControlMode mode = skippable ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden;
		foreach(string movie in movies)
		{
			Handheld.PlayFullScreenMovie(movie, Color.black, mode);
		}

		// Raised a frame later, so a listener added right after the call still hears the end.
		yield return null;
		if(OnVideoPlayback != null)
			OnVideoPlayback(false);
	}
}
