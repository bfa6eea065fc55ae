/*
 * Keeps one process-wide LibVLC instance for video thumbnails, built lazily on a background thread
 * and shared by reference counting. initializeLibVLCIfRequired sets up the VLC core synchronously,
 * then starts a ThumbnailInitWorker that creates the instance and publishes it under the shared
 * lock. Consumers pair TryAcquireLibVLC with ReleaseLibVLC. The worker leaves its log text in
 * static fields, and UpdateLibVLCThumbInitializationFromMainThread writes it out later. A
 * generation counter, raised on shutdown and play-mode reset, makes a stale worker dispose what it
 * built instead of publishing it.
 */
#pragma warning disable 0168

using LibVLCSharp;
using System;
using System.Text;
using UnityEngine;

public class VideoPlayerThumbVLC : MonoBehaviour
{
	private static readonly object libVLCThumbInitLock = new object();
	private static LibVLC libVLCThumb = null;
	private static bool libVLCCoreInitialized = false;
	private static bool libVLCThumbInitializing = false;
	private static bool libVLCThumbInitializationFailed = false;
	private static bool libVLCThumbInitLogPending = false;
	private static string libVLCThumbInitLogMessage = string.Empty;
	private static bool libVLCThumbUsersBlocked = false;
	private static bool libVLCThumbReleaseWhenUnused = false;
	private static int libVLCThumbUserCount = 0;
	/// <summary>
	/// Raised by shutdown and reset; a worker whose captured value differs from this is treated as
	/// stale.
	/// </summary>
	private static int libVLCThumbReleaseGeneration = 0;

	public bool initializeLibVLCIfRequired()
	{
		// Writes out any message a finished worker left before the state is checked.
		UpdateLibVLCThumbInitializationFromMainThread();

		lock (libVLCThumbInitLock)
		{
			if (libVLCThumbUsersBlocked || libVLCThumbInitializationFailed)
			{
				return false;
			}

			if (libVLCThumb != null)
			{
				return true;
			}
		}

		try
		{
			// Only ResetStateForPlayMode clears this flag, so core setup is not repeated after it
			// succeeds.
			if (!libVLCCoreInitialized)
			{
				Core.Initialize(Application.dataPath);  //VLC core initialization needs to happen first, else VLC will crash our program
				libVLCCoreInitialized = true;
			}
		}
		catch (Exception exc)
		{
			lock (libVLCThumbInitLock)
			{
				// The failure is sticky: later calls return false at once until
				// ResetStateForPlayMode clears it.
				libVLCThumbInitializationFailed = true;
			}

			Debug.LogError("Video thumbnail VLC Core initialization failed: " + exc);
			return false;
		}

		StartLibVLCThumbInitialization();

		// On the call that starts the worker this is normally false; it becomes true once the
		// worker has published the instance.
		return IsLibVLCThumbReady();
	}

	public static bool TryAcquireLibVLC(out LibVLC acquiredLibVLC)
	{
		lock (libVLCThumbInitLock)
		{
			if (libVLCThumbUsersBlocked || libVLCThumb == null)
			{
				acquiredLibVLC = null;
				return false;
			}

			// Each successful acquire needs one matching ReleaseLibVLC, or a deferred shutdown
			// never disposes the instance.
			libVLCThumbUserCount++;
			acquiredLibVLC = libVLCThumb;
			return true;
		}
	}

	public static void ReleaseLibVLC()
	{
		LibVLC disposableLibVLC = null;

		lock (libVLCThumbInitLock)
		{
			// An unmatched release cannot push the count below zero.
			if (libVLCThumbUserCount > 0)
			{
				libVLCThumbUserCount--;
			}

			// Only a shutdown that found active users sets this flag, so the last release performs
			// the deferred disposal.
			if (libVLCThumbReleaseWhenUnused && libVLCThumbUserCount == 0)
			{
				disposableLibVLC = libVLCThumb;
				libVLCThumb = null;
				libVLCThumbReleaseWhenUnused = false;
			}
		}

		// Disposal runs outside the lock so a slow Dispose does not hold other threads; a null
		// value is ignored.
		DisposeLibVLC(disposableLibVLC);
	}

	public static bool HasLibVLCThumbInitializationFailed()
	{
		lock (libVLCThumbInitLock)
		{
			return libVLCThumbInitializationFailed;
		}
	}

	public static bool IsLibVLCThumbInitializing()
	{
		lock (libVLCThumbInitLock)
		{
			return libVLCThumbInitializing;
		}
	}

	public static bool IsLibVLCThumbReady()
	{
		lock (libVLCThumbInitLock)
		{
			return !libVLCThumbUsersBlocked && libVLCThumb != null;
		}
	}

	public static void UpdateLibVLCThumbInitializationFromMainThread()
	{
		string messageToLog;
		bool logError;

		lock (libVLCThumbInitLock)
		{
			if (!libVLCThumbInitLogPending)
			{
				return;
			}

			messageToLog = libVLCThumbInitLogMessage;
			logError = libVLCThumbInitializationFailed;
			libVLCThumbInitLogMessage = string.Empty;
			libVLCThumbInitLogPending = false;
		}

		if (logError)
		{
			Debug.LogError(messageToLog);
		}
		else
		{
			Debug.Log(messageToLog);
		}
	}

	private static void StartLibVLCThumbInitialization()
	{
		ThumbnailInitWorker state = new ThumbnailInitWorker();

		lock (libVLCThumbInitLock)
		{
			// Any of these conditions means no worker is needed or allowed. Setting
			// libVLCThumbInitializing under the same lock lets only one worker start.
			if (libVLCThumbUsersBlocked || libVLCThumbInitializationFailed || libVLCThumbInitializing || libVLCThumb != null)
			{
				return;
			}

			libVLCThumbInitializing = true;
			// The generation is captured under the lock so a shutdown that races the worker is
			// detected when the worker finishes.
			state.generation = libVLCThumbReleaseGeneration;
		}

		DigitalRuby.Threading.EZThread.ExecuteInBackground(state.RunInitialization);
	}

	private void OnApplicationQuit()
	{
		ShutdownLibVLCThumb();
	}

	private static void ShutdownLibVLCThumb()
	{
		LibVLC disposableLibVLC = null;

		lock (libVLCThumbInitLock)
		{
			// New acquires now fail, while existing holders keep the instance until their releases
			// bring the count to zero.
			libVLCThumbUsersBlocked = true;
			libVLCThumbReleaseGeneration++;

			if (libVLCThumbUserCount == 0)
			{
				disposableLibVLC = libVLCThumb;
				libVLCThumb = null;
			}
			else
			{
				libVLCThumbReleaseWhenUnused = true;
			}
		}

		DisposeLibVLC(disposableLibVLC);
	}

	/// <summary>
	/// Runs at SubsystemRegistration, before scenes load, so each play session starts from fresh
	/// static state.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
	private static void ResetStateForPlayMode()
	{
		LibVLC disposableLibVLC = null;

		lock (libVLCThumbInitLock)
		{
			libVLCThumbReleaseGeneration++;

			// If users are still counted, the instance stays assigned and is not disposed, but the
			// count is still reset to zero below.
			if (libVLCThumbUserCount == 0)
			{
				disposableLibVLC = libVLCThumb;
				libVLCThumb = null;
			}

			libVLCCoreInitialized = false;
			libVLCThumbInitializing = false;
			libVLCThumbInitializationFailed = false;
			libVLCThumbInitLogPending = false;
			libVLCThumbInitLogMessage = string.Empty;
			libVLCThumbUsersBlocked = false;
			libVLCThumbReleaseWhenUnused = false;
			libVLCThumbUserCount = 0;
		}

		DisposeLibVLC(disposableLibVLC);
	}

	private static void DisposeLibVLC(LibVLC value)
	{
		if (value == null)
		{
			return;
		}

		try
		{
			value.Dispose();
		}
		catch (ObjectDisposedException)
		{
			// VideoPlayerThumbVLC or another thumbnail consumer can remain alive while application shutdown
			// disposes the shared singleton; that double disposal is benign.
		}
		catch (Exception exc)
		{
			Debug.LogWarning("Video thumbnail LibVLC disposal failed: " + exc.Message);
		}
	}

	private sealed class ThumbnailInitWorker
	{
		public int generation;

		internal void RunInitialization()
		{
			LibVLC createdLibVLC = null;
			StringBuilder logMessage = new StringBuilder();
			bool failed = false;

			try
			{
				createdLibVLC = VlcPlayerFactory.CreateVlcPlayer();
				logMessage.Append("Video thumbnail LibVLC initialized.");
			}
			catch (Exception exc)
			{
				failed = true;
				logMessage.Append("Video thumbnail LibVLC initialization failed: ");
				logMessage.Append(exc);
			}

			LibVLC disposableLibVLC = null;

			lock (libVLCThumbInitLock)
			{
				// For example, the worker captured 3 and a shutdown raised the counter to 4, so
				// the new instance is disposed and no shared flag or log changes.
				bool isCurrentGeneration = generation == libVLCThumbReleaseGeneration;

				if (isCurrentGeneration && failed)
				{
					libVLCThumbInitializationFailed = true;
				}

				// A blocked state or an already-set instance also rejects publishing, so a second
				// instance is disposed instead of overwriting the first.
				if (isCurrentGeneration && !failed && createdLibVLC != null && !libVLCThumbUsersBlocked && libVLCThumb == null)
				{
					libVLCThumb = createdLibVLC;
				}
				else
				{
					disposableLibVLC = createdLibVLC;
				}

				if (isCurrentGeneration)
				{
					libVLCThumbInitializing = false;
					libVLCThumbInitLogMessage = logMessage.ToString();
					libVLCThumbInitLogPending = true;
				}
			}

			DisposeLibVLC(disposableLibVLC);
		}
	}
}
#pragma warning restore 0168
