/*
 * Talks to a remote score server through form POSTs run as coroutines. UploadScore submits a score
 * and, on a network error or an empty user name, saves it under FailedUpload+Level. GetRank first
 * checks that key. If it is set, GetRank clears it and re-uploads, and redoRank makes that upload
 * request the rank afterwards. GetHighScores makes three requests, splits the replies into
 * parallel name, score and truck arrays, and builds the board.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class OnlineScoreHandler : MonoBehaviour {
	
	public string[] UserNames,Scores,Trucks;
	
	public string rank;
	
	public LeaderBoardCreator visualBoard;
	
	public GameObject scoreMessage;
	
	bool redoRank;
	void Update () {
	}
	
	
	public IEnumerator UploadScore(string UserName, string Level, float Score, string Truck){
		if (UserName != string.Empty && UserName != null){
			rank = string.Empty;
			WWWForm form = new WWWForm();
			form.AddField("action","SubmitHighscore");
			form.AddField("UserName",UserName);
			form.AddField("Level",Level);
			// The invariant culture keeps a period as the decimal mark, so 12.5 is sent as "12.5"
			// and float.Parse in GetRank reads it back on any locale.
			form.AddField("Score",Score.ToString(CultureInfo.InvariantCulture));
			form.AddField("Truck",Truck);
			string url = "http://belvono.example/TruckTrials2/submitscores.php";
			WWW upload = new WWW(url,form);
			yield return upload;
			if (upload.error != null){
				print(upload.error);
				scoreMessage.SetActive(true);
				// Only the latest failure per level is kept, as a "score,truck" string.
				PlayerPrefs.SetString("FailedUpload"+Level,Score.ToString(CultureInfo.InvariantCulture)+","+Truck);
				print(PlayerPrefs.GetString("FailedUpload"+Level));
			}
			// The failure is saved before this check, so a retry that fails again sends GetRank
			// straight into another retry.
			if (redoRank){
				StartCoroutine(GetRank(UserName,Level));
				redoRank = false;
			}
		}
		else{
			scoreMessage.SetActive(true);
			PlayerPrefs.SetString("FailedUpload"+Level,Score.ToString(CultureInfo.InvariantCulture)+","+Truck);
			print(PlayerPrefs.GetString("FailedUpload"+Level));
		}
	}
	
	//Gets my rank
	public IEnumerator GetRank(string UserName, string Level){
		scoreMessage.SetActive(false);
		//If no failed upoload, get rank
		if (PlayerPrefs.GetString("FailedUpload"+Level) == string.Empty || PlayerPrefs.GetString("FailedUpload"+Level) == null){
			WWWForm form = new WWWForm();
			form.AddField("UserName",UserName);
			form.AddField("Level",Level);
			
			string url = "http://belvono.example/TruckTrials2/GetRank.php";
			WWW upload = new WWW(url,form);
			
			yield return upload;
			if (upload.error != null){
				print(upload.error);

			}
			else{
				rank = upload.text;
			}
		}
		//If failed upload, re-upload
		else{
			redoRank = true;
			string[] info;
			// The key is cleared before the retry, so only a new failure fills it again. The retry
			// uses the saved UserName preference, not the name passed in.
			info = PlayerPrefs.GetString("FailedUpload"+Level).Split(',');
			PlayerPrefs.SetString("FailedUpload"+Level,string.Empty);
			StartCoroutine(UploadScore(PlayerPrefs.GetString("UserName"),Level,float.Parse(info[0],CultureInfo.InvariantCulture),info[1]));
		}
	}
	
	//Gets scores for leaderboard
	public IEnumerator GetHighScores(string Level, string Action, string User){
		scoreMessage.SetActive(false);
		string getScores = "Loading";
		string getNames = "Loading";
		string getTrucks = "Loading";
		string url = "http://belvono.example/TruckTrials2/retrievescores.php";
		WWWForm form = new WWWForm();
		form.AddField("level",Level);
		form.AddField("action",Action);
		form.AddField("user",User);
		WWW getHighscores = new WWW(url,form);
		yield return getHighscores;
		if (getHighscores.error != null){
			print("Error: "+getHighscores.error);
			// Any failed request ends the coroutine before the board is built, leaving the arrays
			// as they were.
			yield break;
		}
		else{
			getNames = getHighscores.text;
			// The same form is reused, so this request carries one fetch_action field and the next
			// carries two, "Scores" and "Trucks".
			form.AddField("fetch_action","Scores");
			getHighscores = new WWW(url,form);
			yield return getHighscores;
			if (getHighscores.error != null){
				print("Error: "+getHighscores.error);
				yield break;
			}
			else{
				getScores = getHighscores.text;
				form.AddField("fetch_action","Trucks");
				getHighscores = new WWW(url,form);
				yield return getHighscores;
				if (getHighscores.error != null){
					print("Error: "+getHighscores.error);
					yield break;
				}
				else{
					getTrucks = getHighscores.text;
					// Each reply is a comma-separated list. The trimmed entries line up by index
					// across the three arrays.
					UserNames = getNames.Split(',');
					for (int u = 0; u < UserNames.Length; u++) {
						UserNames[u] = UserNames[u].Trim();
					}
					Scores = getScores.Split(',');
					for (int s = 0; s < Scores.Length; s++) {
						Scores[s] = Scores[s].Trim();
					}
					Trucks = getTrucks.Split(',');
					for (int t = 0; t < Trucks.Length; t++) {
						Trucks[t] = Trucks[t].Trim();
					}
				}
			}
		}
		// "GetAll" always builds the list. Any other action with an empty first name gets a blank
		// tile for User.
		if (Action == "GetAll" || UserNames[0] != string.Empty){
			visualBoard.createList();
		}
		else{
			visualBoard.createBlankTile(User);
		}
	}
}
