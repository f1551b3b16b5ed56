/*
 * Queues score records and uploads each as a Parse "GameScore" object, one per frame. The pending
 * list is static, so every ScoreHelper instance shares it. Each SaveData call adds a record and
 * starts another SaveScore coroutine, and the coroutines drain the shared list together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System.Threading.Tasks;

namespace AssemblyCSharp
{
	public class ScoreHelper : MonoBehaviour
	{
		private class Score{
			public int score;
			public int roboId;
			public int coin;
			public string fbid;
		}

		private static List<Score> unSaved = new List<Score>();
		private Score currScore;

		public ScoreHelper ()
		{
		}

		public void SaveData(string fbid, int score, int coin, int roboId)
		{
			currScore = new Score();
			currScore.fbid = fbid;
			currScore.score = score;
			currScore.coin = coin;
			currScore.roboId = roboId;

			unSaved.Add(currScore);
			StartCoroutine("SaveScore");
		}

		private IEnumerator SaveScore()
		{
			while(unSaved.Count > 0){
				foreach(Score s in unSaved.ToArray()){
					// Work from a snapshot of the list; a record is saved only by the coroutine
					// whose Remove succeeds, so when several coroutines run at once none uploads a
					// record twice.
					if(!unSaved.Remove(s)) continue;
					ParseObject gameScore = new ParseObject ("GameScore");
					gameScore ["score"] = s.score;
					gameScore ["roboId"] = s.roboId;
					gameScore ["coin"] = s.coin;
					gameScore ["fbid"] = s.fbid;

					Task t = gameScore.SaveAsync ();
					yield return 0;
				}
				yield return 0;
			}
		}
	}
}
