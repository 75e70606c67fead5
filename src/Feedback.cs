/*
 * Sends a feedback report with a code, text and extra fields to a web endpoint. submit creates a
 * FeedbackPoster object that survives scene loads and runs do_submit as a coroutine. do_submit
 * posts the form, logs the outcome along with a local report line, calls whenDone with the success
 * flag and then destroys the poster. Submission is skipped in the editor and when the
 * allowFeedback setting is off.
 */
using System.Collections;
using System.Net.NetworkInformation;
using UnityEngine;

public class Feedback {
	public int code;
	public string content = string.Empty;
	public DataList fields = new DataList();
	public Callback whenDone;
	
	private FeedbackPoster host;
	
	public Feedback(int code,string content="",Callback whenDone=null) {
		this.code = code;
		this.content = content;
		this.whenDone = whenDone;
		
	}
	
	public void dumpRecordingID() {
		if(!TheGameSettings.inst.allowFeedback) return;
		
		// Writes the installation identifier to Recording-ID.txt at the "../reports" location.
		DataUtils.saveText(DataUtils.placeAppFile("Recording-ID.txt","../reports"),getInstallationIdentifier(),true);
	}
	
	public void submit() {
		if(Application.isEditor) {
			Debug.Log("Skip feedback submission in Editor.\nCode: " + code + "\nContent: " + content);
			return;
		}
		
		if(!TheGameSettings.inst.allowFeedback) return;
		
		GameObject host = new GameObject("feedback");
		this.host = host.AddComponent<FeedbackPoster>();
		this.host.job = this;
	}
	
	private IEnumerator do_submit() {
		string u = getInstallationIdentifier();
		
		// With no identifier the form is never sent, but whenDone still runs with false and the
		// poster is still destroyed.
		if(u.Length == 0) {
			Debug.LogWarning("Installation identifier not found. Report not possible.");
			if(whenDone != null) whenDone(this,false);
			if(host != null) host.done();
			yield break;
		}
		
		WWWForm wwwf = new WWWForm();
		
		// Add free fields first
		foreach(Data d in fields) {
			wwwf.AddField(d.key,d.valueAsString);
		}
		// Then, add reserved fields
		wwwf.AddField("u",u);
		wwwf.AddField("c",code);
		wwwf.AddField("x",content);
		
		WWW w = new WWW("http://play.studio.example/tb/?",wwwf);
		
		Debug.Log("Feedback: yield upload...");
		yield return w;
		
		Debug.Log("Feedback.submit done, error: " + (string.IsNullOrEmpty(w.error) ? "(no error)" : w.error) + "\n\nServer-Answer:\n" + w.text);
		
		if(!string.IsNullOrEmpty(w.error)) {
			Debug.LogWarning("Feedback submission failed." + w.error);
		} else {
			// Writes a tab-separated line of local time, code and content to a log named after the
			// identifier.
			DataUtils.saveText(DataUtils.placeAppFile(getInstallationIdentifier() + ".log","../reports") ,System.DateTime.Now.ToString("yyyyMMdd HHmmss") + "\t" + code + "\t" + content,false);
			handleResult(w.text);
		}
		
		// Success means the request reported no error; the server answer is only logged.
		if(whenDone != null) whenDone(this,string.IsNullOrEmpty(w.error));
		
		if(host != null) host.done();
	}

	private string getInstallationIdentifier() {
		Debug.LogWarning("getInstallationIdentifier() -> ISDESKTOP? " + (Features.isDesktop ? "YES" : "NO"));
		
		// Desktop builds use the physical address of the first network interface whose text is not
		// all zeros. If none qualifies, the result is empty and submission stops. Other platforms
		// always get the fixed text Inactive.
		if(Features.isDesktop) {
			// Desktop mode (Linux / Mac / Windows)
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
				System.Net.NetworkInformation.PhysicalAddress address = nic.GetPhysicalAddress();
				if(address.ToString().Trim('0') != string.Empty) {
					return address.ToString();
				}
			}
			
			return string.Empty;
		} else {
			// Device Mode (Android / iOS)
			return "Inactive";
		}
	}
	
	private void handleResult(string serverAnswer) {
		if(serverAnswer.Length > 0) {
			Debug.Log("Feedback.Answer: " + serverAnswer);
		}
	}
	
	public delegate void Callback(Feedback sender,bool success);
	
	private class FeedbackPoster : MonoBehaviour {
		public Feedback job;
		
		private void Start() {
			// A poster created without a job does nothing and is never destroyed.
			if(job != null) {
				DontDestroyOnLoad(gameObject);
				StartCoroutine(job.do_submit());
			}
		}
		
		public void done() {
			Destroy(gameObject);
		}
	}
}
