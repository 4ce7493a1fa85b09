using System;
using System.Collections;
using UnityEngine;

namespace Garnomex {
	/// <summary>
	/// The clock a tween runs on. TIME and GARNOMEX_TIME are the game's (slowed by Time.timeScale),
	/// GUI_TIME is GarnomexTime's.
	/// </summary>
	public enum TimeSlices {
		TIME,
		GARNOMEX_TIME,
		GUI_TIME
	}
	
	public static class GarnomexTime {
		/// <summary>
		/// The GUI's own clock: the frame time that the game's time scale does not slow, so the GUI
		/// keeps moving while the game is paused.
		/// </summary>
		public static float GUIdeltaTime {
			get { return Time.unscaledDeltaTime; }
		}
	}
	
	public static class Tweener {
		/// <summary>
		/// Called once a frame with the curve's value at the elapsed part of the tween.
		/// </summary>
		public delegate void Caller(float t);
		
		/// <summary>
		/// Runs on a coroutine of host for time seconds of game time; the last call gets the
		/// curve's value at 1, then onEnd (if any) is called.
		/// </summary>
		public static void LerpCall(MonoBehaviour host, Caller caller, Action onEnd, float time, AnimationCurve curve) {
			host.StartCoroutine(Lerp(caller, onEnd, time, curve, false));
		}
		
		/// <summary>
		/// As LerpCall, on GUI time.
		/// </summary>
		public static void LerpCallGUI(MonoBehaviour host, Caller caller, Action onEnd, float time, AnimationCurve curve) {
			host.StartCoroutine(Lerp(caller, onEnd, time, curve, true));
		}
		
		static IEnumerator Lerp(Caller caller, Action onEnd, float time, AnimationCurve curve, bool guiTime) {
			for(float elapsed = 0; elapsed < time; elapsed += guiTime ? GarnomexTime.GUIdeltaTime : Time.deltaTime) {
				caller(curve.Evaluate(elapsed / time));
				yield return null;
			}
			caller(curve.Evaluate(1));
			if(onEnd != null) {
				onEnd();
			}
		}
	}
}
