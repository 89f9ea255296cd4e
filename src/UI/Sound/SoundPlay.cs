#region

using System;
using System.Runtime.InteropServices;

#endregion

namespace LorsaNo.UI.Sound {
	/// <summary>
	/// Plays decode.wav from the folder given to the constructor.
	/// </summary>
	public class SoundPlay {
		private string m_fileName = "decode.wav";
		private string m_Path = "";

		public SoundPlay(string Path) {
			// Joined by plain concatenation, so the path needs a trailing separator.
			m_Path = Path;
		}

		[DllImport("coredll.dll", EntryPoint = "PlaySound", SetLastError = true)]
		private static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);

		private enum Flags : int { // enum SND
			SND_SYNC = 0x0000,
			// play synchronously (default)
			SND_ASYNC = 0x0001,
			// play asynchronously
			SND_NODEFAULT = 0x0002,
			// don't use default sound
			SND_MEMORY = 0x0004,
			// lpszSoundName points to a memory file
			SND_LOOP = 0x0008,
			// loop the sound until next sndPlaySound
			SND_NOSTOP = 0x0010,
			// don't stop any currently playing sound
			SND_NOWAIT = 0x00002000,
			// don't wait if the driver is busy
			SND_ALIAS = 0x00010000,
			// name is a registry alias
			SND_ALIAS_ID = 0x00110000,
			// alias is a predefined id
			SND_FILENAME = 0x00020000,
			// name is file name
			SND_RESOURCE = 0x00040004 // name is resource name or atom
		}

		public void Play() {
			// Async playback returns at once; the return value is ignored, so a missing file fails
			// silently.
			WCE_PlaySound(m_Path + m_fileName, IntPtr.Zero, (int)Flags.SND_FILENAME | (int)Flags.SND_ASYNC);
		}
	}
}
