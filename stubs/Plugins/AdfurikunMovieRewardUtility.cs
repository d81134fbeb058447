/*
 * Stand-in for the rewarded-video SDK's utility object. A video is always prepared; playing it
 * shows nothing and reports its start, end and close to the source object by
 * MovieRewardCallback(ArrayList { status, app id, message }), as the SDK does.
 */
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	public enum ADF_MovieStatus
	{
		ADF_MOVIE_NOT_PREPARED,
		ADF_MOVIE_PREPARED,
		ADF_MOVIE_START,
		ADF_MOVIE_FINISH,
		ADF_MOVIE_FAILED,
		ADF_MOVIE_CLOSED,
		// the names another version of the SDK gives the same statuses
		PREPARE_NG = ADF_MOVIE_NOT_PREPARED,
		PREPARE_OK = ADF_MOVIE_PREPARED,
		PLAY_START = ADF_MOVIE_START,
		PLAY_FINISH = ADF_MOVIE_FINISH,
		PLAY_FAILURE = ADF_MOVIE_FAILED,
		CLOSE_FINISH = ADF_MOVIE_CLOSED,
	}

	const string _APP_ID = "standin";

	GameObject _srcObject;

	public void setMovieRewardSrcObject(GameObject srcObject)
	{
		_srcObject = srcObject;
	}

	public bool isPreparedMovieReward()
	{
		return true;
	}

	public void playMovieReward()
	{
		if (_srcObject == null) return;
		_Report(ADF_MovieStatus.ADF_MOVIE_START);
		_Report(ADF_MovieStatus.ADF_MOVIE_FINISH);
		_Report(ADF_MovieStatus.ADF_MOVIE_CLOSED);
	}

	void _Report(ADF_MovieStatus status)
	{
		_srcObject.SendMessage("MovieRewardCallback", new ArrayList { status, _APP_ID, "" });
	}
}
