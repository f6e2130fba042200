/*
 * Runs a registration dialog with three buttons. The first checks the code typed in the text box
 * and, if it passes, shows a confirmation, writes a marker value under the current user's registry
 * hive and closes the form. The second opens a purchase address read from the registry, and the
 * third closes the form. IsValid turns the code into bytes from hex digit pairs, subtracts a
 * character of a fixed key string from each byte, and accepts the code when the tail of the result
 * parses through atoi as a positive number. GetCodeFromReg reads the marker that SetCodeInReg
 * writes.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace DWLManager.Workspace
{
	public partial class ActivateDlg : Form
	{
		public ActivateDlg()
		{
			InitializeComponent();
		}

		private void button3_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			string buyUrlEn = @"HKEY_CURRENT_USER\SOFTWARE\Digital River\SoftwarePassport\EvdeRa\EvdeRa YouTube Downloader\0";
			string buyUrlCh = @"HKEY_LOCAL_MACHINE\SOFTWARE\Digital River\SoftwarePassport\EvdeRa\EvdeRa YouTube Downloader\0";
			string buyUrl = "";

			// The machine-wide hive is tried first. The per-user hive is tried only when that
			// lookup gives null, and a fixed address is the last fallback.
			buyUrl = (string)Microsoft.Win32.Registry.GetValue(buyUrlCh, "BuyURL", "");
			if (buyUrl == null)
				buyUrl = (string)Microsoft.Win32.Registry.GetValue(buyUrlEn, "BuyURL", "");
			if (buyUrl == null)
				buyUrl = "http://www.regnow.com/softsell/nph-softsell.cgi?item=YOUR-ITEM-ID"; // Default

			// Process.Start hands the address to the shell, which opens it with the default
			// handler for its scheme.
			System.Diagnostics.Process.Start(buyUrl);
		}

		private void button1_Click(object sender, EventArgs e)
		{
			if (IsValid(textBox1.Text))
			{
				MessageBox.Show("Thank you!\nRegistration Code accepted!", "EvdeRa YouTube Downloader", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// The marker is written only after the code passed and the message was dismissed;
				// a rejected code writes nothing and leaves the dialog open.
				SetCodeInReg();
				this.Close();
			}
			else
			{
				MessageBox.Show("Registration Code not accepted!\nPlease enter a valid Registration Code.", "EvdeRa YouTube Downloader", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private bool IsValid(string strCode)
		{
			string Temp = "";
			bool Dir = false;
			int key = 0, i = 0, ch = 0;
			const string KEY = "EvdeRaYouTubeDownloadersoft";
			byte[] buf = null;

			ch = strCode.Length;
			// The length is checked before dashes are removed, so the 19 characters include any
			// separators. For example, four groups of four digits joined by three dashes leave 16
			// digits, which become 8 bytes.
			if (strCode.Length != 19)
				return (false);
			strCode = strCode.Replace("-", "");
			// The parity of the key's first character fixes the direction of the key walk: odd
			// starts at index 0 and moves forward, even starts at the last index and moves
			// backward.
			if (KEY[0] % 2 != 0)
			{
				Dir = true;
				key = 0;
			}
			else
			{
				Dir = false;
				key = KEY.Length - 1;
			}
			// Two characters make one byte, so an odd stripped length drops its final character.
			ch = strCode.Length / 2;
			buf = new byte[ch];
			for (int loop = 0; loop < ch; loop++)
			{
				char left, right;
				int l = 0, r = 0;

				left = strCode[2 * loop];
				right = strCode[2 * loop + 1];
				// Each character maps to its hex value. A character outside 0-9, A-F and a-f
				// leaves its nibble at 0 instead of rejecting the code.
				if (Char.IsDigit(left))
					l = left - '0';
				else
					if (left >= 'A' && left <= 'F')
					l = left - 'A' + 10;
				else
						if (left >= 'a' && left <= 'f')
					l = left - 'a' + 10;

				if (Char.IsDigit(right))
					r = right - '0';
				else
						if (right >= 'A' && right <= 'F')
					r = right - 'A' + 10;
				else
							if (right >= 'a' && right <= 'f')
					r = right - 'a' + 10;

				// High nibble times 16 plus low nibble; for example, the pair "4A" gives 4*16+10 =
				// 74.
				buf[loop] = (byte)(l * 16 + r);
			}

			for (i = 0; i < ch; i++)
			{
				int val = 0;
				val = KEY[key];
				// The key character's code is subtracted in int arithmetic, and the result is cast
				// to char and appended to Temp.
				Temp += ((char)(buf[i] - val)).ToString();
				if (Dir)
				{
					// The index wraps at both ends, so a code longer than the key reuses the key
					// cyclically.
					key++;
					if (key == KEY.Length)
						key = 0;
				}
				else
				{
					key--;
					if (key == -1)
						key = KEY.Length - 1;
				}
			}

			// Only the last six decoded characters decide the result, and they must read as a
			// number greater than zero.
			if (atoi(Temp.Substring(Temp.Length - 6)) <= 0)
				return (false);

			return (true);
		}

        /// <summary>
        /// Reads an optional leading minus sign, then decimal digits, and stops at the first other
        /// character; for example, "12x4" yields 12.
        /// </summary>
        public static int atoi(string str)
        {
            int Sign = 1;
            int Sum = 0;
            int Current = 0;
			int posIndex = 0;
			int Ending = str.Length - 1;
			char[] chs = str.ToCharArray();

			if('-' == chs[0])
			{   //读取前面可能出现的'-'符号
				Sign = -1;
				posIndex = 1;
			}
			while(posIndex < Ending)
			{
				if(chs[posIndex] >='0' && chs[posIndex] <= '9')
				{
					Current = chs[posIndex] - '0';
					// Shifts the running value one decimal place and adds the digit: for "12x4",
					// Sum goes 1, then 12.
					Sum = Sum * 10 + Current;
					++posIndex;
				}
				else
					break;
			}
			return Sum * Sign;
        }

		/// <summary>
		/// Stores a fixed marker, not the typed code. GetCodeFromReg reads the same path and value
		/// name.
		/// </summary>
		private void SetCodeInReg()
		{
			Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\EvdeRa YouTube Downloader", "ItOK", "REG");
		}

		public static string GetCodeFromReg()
		{
			string ret = "";

			// GetValue returns null when the key is missing. That case becomes an empty string, so
			// callers get either the stored text or "".
			ret = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\EvdeRa YouTube Downloader", "ItOK", "");
			if (ret == null)
				ret = "";

			return (ret);
		}
	}
}
