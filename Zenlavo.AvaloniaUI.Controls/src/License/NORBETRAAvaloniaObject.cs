/*
 * Starts a background license check from the static constructor that does its work only under an
 * attached debugger. It reads a per-assembly file from the local application data folder and takes
 * owner, license ID, hash and public key from the first line containing the SetRuntimeLicenseOwner
 * call text. It then resets ControlsLicenseManager.selectedLicenseID to "0" when the file is
 * missing or empty, or when validation fails.
 */
using System;
using System.Linq;
using System.IO;
using Avalonia;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Zenlavo.AvaloniaUI.Controls.License {
	public class NORBETRAAvaloniaObject : AvaloniaObject {
		public static readonly string AppDataFolder;
		static string licenseStringStart;
		static NORBETRAAvaloniaObject() {
			AppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ".Zenlavo.Avalonia.Controls.BuildTasks");
			licenseStringStart = "ControlsLicenseManager.SetRuntimeLicenseOwner";
			// Task.Run is not awaited, so the check finishes on a thread-pool thread at some point
			// after the type is first initialized.
			Task.Run(InitializeLicenseAsync);
		}
		/// <summary>
		/// For an assembly name "App" the path is AppDataFolder combined with
		/// "App_norbetraLicense.cs".
		/// </summary>
		static string GetDebugLicenseFileName(string assemblyName) {
			return Path.Combine(AppDataFolder, assemblyName + "_norbetraLicense.cs");
		}
		static void ReadOwnerAndHashFromRuntimeData(string runtimeData, out string owner, out int selectedLicenseID,
				out string hash, out string publicKey) {
			owner = "";
			hash = "";
			publicKey = "";
			selectedLicenseID = 0;
			// Every line-ending style is accepted and only the first matching line is used; if
			// none matches, all outputs keep their empty defaults and the ID stays 0.
			string res = runtimeData.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).Where(l => l.Contains(licenseStringStart)).FirstOrDefault();
			if(res != null) {
				int indexOfStart = res.IndexOf('(');
				int indexOfEnd = res.LastIndexOf(')');
				if(indexOfEnd >= 0 && indexOfStart >= 0) {
					// The substring runs from '(' up to but not including ')', so element 0 holds
					// the parenthesis with the first argument and is skipped; values come from
					// elements 1 to 4.
					string[] parameters = res.Substring(indexOfStart, indexOfEnd - indexOfStart).Split(',');
					if(parameters.Length > 3) {
						owner = ExtractParameterValue(parameters[1]);
						string selectedIDString = parameters[2];
						selectedIDString = selectedIDString.Replace("\"", string.Empty);
						selectedIDString = selectedIDString.Trim();
						// The ID argument is hex text; quotes and spaces are stripped before
						// conversion.
						selectedLicenseID = CryptoHelper.HexStringToInt(selectedIDString);
						hash = ExtractParameterValue(parameters[3]);
						publicKey = ExtractParameterValue(parameters[4]);
					}
				}
			}
		}
		private static string ExtractParameterValue(string parameter) {
			return parameter.Trim().Replace("\"", "");
		}
		static async Task InitializeLicenseAsync() {
			if(!Debugger.IsAttached)
				return;
			bool setDefaultId = false;
			try {
				// Without a calling assembly name nothing is read and the selected ID is left
				// unchanged.
				if(string.IsNullOrWhiteSpace(ControlsLicenseManager.callingAssemblyFullName)) {
					setDefaultId = false;
					return;
				}
				string tempFileName = GetDebugLicenseFileName(ControlsLicenseManager.callingAssemblyFullName);
				if(string.IsNullOrWhiteSpace(tempFileName) || !File.Exists(tempFileName)) {
					setDefaultId = true;
					return;
				}
				string content = File.ReadAllText(tempFileName);
				if(string.IsNullOrWhiteSpace(content)) {
					setDefaultId = true;
					return;
				}
				string owner;
				string hash;
				string publicKey;
				int selectedLicenseID;
				ReadOwnerAndHashFromRuntimeData(content, out owner, out selectedLicenseID, out hash, out publicKey);
				bool valid = ControlsLicenseManager.ValidateSetRuntimeLicenseKey(hash, publicKey, CryptoHelper.IntToHexString(selectedLicenseID), owner);
				if(!valid) {
					setDefaultId = true;
					return;
				}
			} catch (Exception) {
			} finally {
				// Every return inside the try passes through here. If an exception is caught
				// before setDefaultId was set, the ID is left as it was. Interlocked.Exchange
				// makes the write atomic with respect to other threads.
				if(setDefaultId)
					Interlocked.Exchange(ref ControlsLicenseManager.selectedLicenseID, "0");
			}
		}
	}
}
