/*
 * Wraps a SoundPlayer for a sound given either as a file under a fixed relative data folder or as
 * a stream. The player is built and loaded once, on the first play or load call, and the outcome
 * is remembered. Play uses the looping flag to pick looping or single playback.
 */
using System;
using System.IO;
using System.Media;

namespace tools.platform
{
	class mySound
	{
		private SoundPlayer thePlayer;
		private bool loopingOn;
		private Stream fileStream;
		private String fileName;
		private bool attemptedToLoad;
		private bool succeeded;
		private float volumeLevel = 1;
		
		public mySound(String pathName, String fileName)
		{
            if (pathName == null)
                this.fileName = "../../../../_Source Data/" + fileName;
            else
			    this.fileName = "../../../../_Source Data/" + pathName + "/" + fileName;

		}

		/// <summary>
		/// The stream is disposed by dispose.
		/// </summary>
		public mySound(Stream fileStream)
		{
			this.fileStream = fileStream;
		}

		public static void reinit()
		{
		}
		
		public void dispose()
		{
			if (succeeded == true)
			{
				succeeded = false;
	 		}
			if (thePlayer != null)
			{
				thePlayer.Dispose();
				thePlayer = null;
			}
			if (fileStream != null)
			{
				fileStream.Dispose();
				fileStream = null;
			}
 		}
		
		/// <summary>
		/// The load runs at most once. attemptedToLoad is set before SoundPlayer.Load, so if Load
		/// throws, later calls return false without retrying.
		/// </summary>
		public bool load()
		{
			if (attemptedToLoad == true)
				return succeeded;
			
			attemptedToLoad = true;
			succeeded = false;
			
			if (fileStream != null)
			{
				thePlayer = new SoundPlayer(fileStream);
			}
			else if (fileName != null)
			{
				thePlayer = new SoundPlayer(fileName);
			}
			
			if (thePlayer == null)
				return false;

			thePlayer.Load();
			succeeded = true;
			return true;
		}
		
		public void play()
		{
			if (load() == true)
			{
				if (loopingOn == true)
					thePlayer.PlayLooping();
				else
					thePlayer.Play();
			}
		}
		
		/// <summary>
		/// SoundPlayer cannot pause, so this stops, and the next play starts from the beginning.
		/// </summary>
		public void pause()
		{
			if (succeeded == true)
			{
				thePlayer.Stop();
			}
		}
		
		public void stop()
		{
			if (succeeded == true)
			{
				thePlayer.Stop();
			}
		}
		
		public void setLooping(bool loop)
		{
			loopingOn = loop;
		}
		
		public void setVolume(float volume)
		{
			volumeLevel = volume;
		}
	}
}
