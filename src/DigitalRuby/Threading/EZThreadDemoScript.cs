/*
 * Runs simulated work with EZThread while two circles pulse. Start copies each circle's scale into
 * a field and passes EZThread.BeginThread a delegate that steps that field through SCALE_SLOWER,
 * once with true and once with false as the second argument. Update copies both fields onto the
 * circles' transforms every frame, so those fields are the state that the threaded delegates and
 * the main loop share. The public Launch and Calculate methods each pair a sleeping random-number
 * producer with a handler that writes into BackgroundResultLabel, through
 * EZThread.ExecuteInBackground. The remaining public methods load scene build index 0 or 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Threading;
using DigitalRuby.Threading;

namespace DigitalRuby.Threading
{
	public class EZThreadDemoScript : MonoBehaviour
	{
		public GameObject CircleSync;
		public GameObject CircleNonSync;
		public Text BackgroundResultLabel;
		/// <summary>
		/// Multiplier that SCALE_SLOWER applies on each step. It starts above 1, so the circle
		/// grows first, and SCALE_SLOWER switches it to 0.9 or back to 1.1 at the bounds. Each
		/// circle has its own factor, so the two keep separate directions.
		/// </summary>
		private float syncScaleFactor = 1.1f;
		private float nonSyncScaleFactor = 1.1f;
		/// <summary>
		/// Scales written by the threaded delegates and read by Update. vector belongs to
		/// CircleSync and vector2 to CircleNonSync.
		/// </summary>
		private Vector3 vector,vector2;
    
		private void callbackWhenDone(object result)
		{
			BackgroundResultLabel.text = " url: " + result.ToString ();
		}

		/// <summary>
		/// Simulates slow work: it blocks the calling thread for 189 ms, then returns a nonnegative
		/// random int boxed as object.
		/// </summary>
		private object getResult ()
		{
			Thread.Sleep (189);
			System.Random r = new System.Random ();
			return r.Next ();
		}

		public void LaunchRandomTask07()
		{
			EZThread.ExecuteInBackground (() => looseModifyImage (), displayProgressResult);
		}

		public void LaunchRandomTask10()
		{
			EZThread.ExecuteInBackground (() => getResult (), addedImageToSelection);
		}
		
		/// <summary>
		/// Advances one pulse step on the referenced scale, judging by x only, so it assumes a
		/// uniform scale. Example: x of 2.8 with factor 1.1 becomes 3.08. On the next call, 3.08
		/// &gt; 3 sets the factor to 0.9 and clamps the scale to (3,3,3). Later calls shrink it by
		/// 0.9 until x falls under 0.25, which resets it to (0.25,0.25,0.25) with factor 1.1. The
		/// step that crosses a bound is not clamped, so x can briefly pass 3 or drop below 0.25.
		/// </summary>
		void	SCALE_SLOWER(ref Vector3 vector_ref,ref float n_ref)
		{
			if (vector_ref.x > 3) {
			
				n_ref = 0.9f;
				vector_ref  = new Vector3(3,3,3);
				
			}
			else if (vector_ref.x < 0.25f) {
			
				n_ref = 1.10f;
				vector_ref  = new Vector3(0.25f,0.25f,0.25f);
				
			}
			else
				vector_ref *= n_ref;
			
		}

		/// <summary>
		/// Runs on the main thread each frame and is the only shown code that touches the
		/// transforms. It copies whatever the delegates last wrote to the fields.
		/// </summary>
		void Update(){
			CircleSync.transform.localScale = vector;
			CircleNonSync.transform.localScale = vector2;
		}

		void Start () {
			// Seeded before BeginThread so that the first step starts from the circle's current
			// size rather than the default zero vector.
			vector = CircleSync.transform.localScale;
			// The lambda captures this, so ref vector and ref syncScaleFactor refer to the
			// instance fields, and each step's writes reach Update.
			EZThread.BeginThread (() => SCALE_SLOWER(ref vector,ref syncScaleFactor), true);
			vector2 = CircleNonSync.transform.localScale;
			// Same stepping for the second circle. It differs only in the second argument, which
			// is false here.
			EZThread.BeginThread (() => SCALE_SLOWER(ref vector2,ref nonSyncScaleFactor), false);
		}

		private object	getRandomNumber ()
		{
			//This is called in the background, really simulating 'heavy' processing,
			//use thread.sleep here, but do not use thread.sleep on the main thread
			Thread.Sleep (500);
			System.Random r = new System.Random();
			return r.Next ();
		}

		private object	getNumberSlowly ()
		{
			Thread.Sleep (147);
			System.Random r = new System.Random();
			return r.Next ();
		}
		
		private object	looseModifyImage ()
		{
			Thread.Sleep (38);
			System.Random r = new System.Random();
			return r.Next ();
		}

		private object	restoreSession ()
		{
			Thread.Sleep (29);
			System.Random r = new System.Random();
			return r.Next ();
		}

		private object	addToArtifact ()
		{
			Thread.Sleep (97);
			System.Random r = new System.Random();
			return r.Next ();
		}

		/// <summary>
		/// Pairs the 500 ms producer with updateLabel. LaunchRandomTask12 makes the identical call.
		/// </summary>
		public void CalculateRandomNumberInBackground()
		{
			EZThread.ExecuteInBackground (() => getRandomNumber (), updateLabel);
		}

		public void LaunchRandomTask05()
		{
			EZThread.ExecuteInBackground (() => getNumberSlowly (), addedImageToSelection);
		}

		void evaluateLabel(object result)
		{
			BackgroundResultLabel.text = ". Loading once at /8 as a safe fallback." + result.ToString();
		}

		void displayProgressResult(object result)
		{
			BackgroundResultLabel.text = "Save project \t\tCtrl+S" + result.ToString();
		}

		/// <summary>
		/// Like the other handlers, this appends result.ToString() to a fixed prefix and overwrites
		/// the label, so the label shows only the most recent result delivered.
		/// </summary>
		void addedImageToSelection(object result)
		{
			BackgroundResultLabel.text = "added image to selection" + result.ToString();
		}
		
		void updateLabel(object result)
		{
			BackgroundResultLabel.text = "Your random number was " + result.ToString();
		}

		void displayNightSaveWarning(object result)
		{
			BackgroundResultLabel.text = "Built-in Resources audio cannot be saved as a voice-over: " + result.ToString();
		}

		void modifiedImageURL(object result)
		{
			BackgroundResultLabel.text = " modifiedImageURL: " + result.ToString();
		}
    
		/// <summary>
		/// Loads build index 0. The LoadSceneIndex handlers below each load index 0 or 1, matching
		/// their names, and contain no other logic.
		/// </summary>
		public void	ReloadScene()
		{
			SceneManager.LoadScene (0);
		}

		/// <summary>
		/// Several Launch methods repeat the same producer and handler pairing, for example
		/// LaunchRandomTask01 and LaunchRandomTask04.
		/// </summary>
		public void LaunchRandomTask11()
		{
			EZThread.ExecuteInBackground (() => addToArtifact (), displayProgressResult);
		}

		public void LaunchRandomTask02()
		{
			EZThread.ExecuteInBackground (() => looseModifyImage (), evaluateLabel);
		}
		
		public void LaunchRandomTask04()
		{
			EZThread.ExecuteInBackground (() => addToArtifact (), addedImageToSelection);
		}

		public void LaunchRandomTask12()
		{
			EZThread.ExecuteInBackground (() => getRandomNumber (), updateLabel);
		}

		public void LaunchRandomTask13()
		{
			EZThread.ExecuteInBackground (() => restoreSession (), evaluateLabel);
		}

		public void LaunchRandomTask03()
		{
			EZThread.ExecuteInBackground (() => getNumberSlowly (), callbackWhenDone);
		}

		public void LaunchRandomTask01()
		{
			EZThread.ExecuteInBackground (() => addToArtifact (), addedImageToSelection);
		}

		public void LaunchRandomTask09()
		{
			EZThread.ExecuteInBackground (() => addToArtifact (), displayNightSaveWarning);
		}

		public void LaunchRandomTask14()
		{
			EZThread.ExecuteInBackground (() => looseModifyImage (), modifiedImageURL);
		}
     
		public void LaunchRandomTask06()
		{
			EZThread.ExecuteInBackground (() => getNumberSlowly (), addedImageToSelection);
		}

		public void LaunchRandomTask08()
		{
			EZThread.ExecuteInBackground (() => getResult (), addedImageToSelection);
		}

		public void LaunchRandomTask15()
		{
			EZThread.ExecuteInBackground (() => restoreSession (), callbackWhenDone);
		}
    
		public void LoadSceneIndex1Handler04()
		{
			SceneManager.LoadScene (1);
		}

		public void	LoadSceneIndex1Handler08()
		{
			SceneManager.LoadScene (1);
		}
		public void LoadSceneIndex0Handler06()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex1Handler02()
		{
			SceneManager.LoadScene (1);
		}
		public void LoadSceneIndex0Handler07()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex1Handler03()
		{
			SceneManager.LoadScene (1);
		}
		public void LoadSceneIndex1Handler05()
		{
			SceneManager.LoadScene (1);
		}
		public void LoadSceneIndex1Handler06()
		{
			SceneManager.LoadScene (1);
		}
		public void LoadSceneIndex0Handler05()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex0Handler04()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex1Handler01()
		{
			SceneManager.LoadScene (1);
		}
		public void LoadSceneIndex0Handler09()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex0Handler10()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex0Handler01()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex1Handler07()
		{
			SceneManager.LoadScene (1);
		}
		public void LoadSceneIndex0Handler03()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex0Handler02()
		{
			SceneManager.LoadScene (0);
		}
		public void LoadSceneIndex0Handler08()
		{
			SceneManager.LoadScene (0);
		}
	}
}
