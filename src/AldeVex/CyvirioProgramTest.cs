/*
 * Runs sign-in, IP location and media-info calls against CyvirioProtocol from the console, keeping
 * a session id in a local file between runs. Main runs TestSignIn first, so the session file is
 * filled before TestGetMediaInfo reads it back through GetSessionId.
 */
using System;
using System.IO;

namespace AldeVex {
	class CyvirioProgramTest {
		/// <summary>
		/// A 32-byte key file is reused when present. A read failure or any other length generates
		/// a new key and writes it back. Either way the public key of that CyvirioDeviceKey is
		/// returned.
		/// </summary>
		private static string GetDeviceKey() {
			byte[] userDeviceKey = null;
			CyvirioDeviceKey cyvirioDeviceKey = new CyvirioDeviceKey();
			try {
				userDeviceKey = File.ReadAllBytes("d:\\Temp\\My.key");
				if (userDeviceKey.Length == 32) {
					cyvirioDeviceKey.SetPublicKeyBytes(userDeviceKey);
				}
			} catch {
				;
			}
			// The null check must come first: when ReadAllBytes throws, userDeviceKey stays null,
			// and reading Length alone would throw.
			if (userDeviceKey == null || userDeviceKey.Length != 32) {
				userDeviceKey = cyvirioDeviceKey.GetPublicKeyBytes();
				File.WriteAllBytes("d:\\Temp\\My.key", userDeviceKey);
			}
			return cyvirioDeviceKey.GetPublicKey();
		}

		private static string GetSessionId() {
			// An empty string means "no session" to TestSignIn, so a missing or unreadable file
			// gives "" rather than an exception.
			string sessionId = "";
			try {
				sessionId = File.ReadAllText("d:\\Temp\\My.ssn");
			} catch {
				;
			}
			return sessionId;
		}

		private static void SetSessionId(string sessionId) {
			// Write failures are swallowed, so a failed save only means the next run signs in
			// again.
			try {
				File.WriteAllText("d:\\Temp\\My.ssn", sessionId);
			} catch {
				;
			}
		}

		private static void TestSignIn() {
			Console.WriteLine("--TESTING SIGN IN--");
			string sessionId = GetSessionId();
			// Only an empty or absent session file leads to a network sign-in; any saved text,
			// even a stale one, is treated as a live session.
			if (sessionId == "") {
				CyvirioSessionInfo sessionInfo = CyvirioProtocol.SignIn("+998900000001", "PASSWORD_PLACEHOLDER");
				SetSessionId(sessionInfo.sessionId);
				Console.WriteLine(sessionInfo);
			} else {
				Console.WriteLine("you are already signed in. your session id: " + sessionId);
			}
			Console.WriteLine("--SIGN IN OK--");
		}

		private static void TestSignInBadUsername() {
			Console.WriteLine("--TESTING SIGN IN--");
			Console.WriteLine(CyvirioProtocol.SignIn("+998000000000", "000000"));
			Console.WriteLine("--SIGN IN OK--");
		}

		private static void TestSignUp() {
			Console.WriteLine("--TESTING SIGN UP--");
			CyvirioProtocol.SignUp("+998900000002", "111111", "Test", "User");
			Console.WriteLine("--SIGN UP OK--");
		}

		private static void TestSignUpExistingUser() {
			Console.WriteLine("--TESTING SIGN UP--");
			CyvirioProtocol.SignUp("+998900000001", "111111", "Existing", "User");
			Console.WriteLine("--SIGN UP OK--");
		}

		private static void TestWhereAmI() {
			Console.WriteLine("--TESTING IS IP IN UZBEKISTAN--");
			Console.WriteLine("Is IP in Uzbekistan: " + CyvirioProtocol.WhereAmI().ToString());
			Console.WriteLine("--IS IP IN UZBEKISTAN OK--");
		}

		private static void TestGetMediaInfo() {
			Console.WriteLine("--TESTING GET MEDIA INFO--");
			// Reuses the id saved by TestSignIn. With an empty id the request is still sent.
			Console.WriteLine(CyvirioProtocol.GetMediaInfo(GetSessionId()));
			Console.WriteLine("--GET MEDIA INFO OK--");
		}

		private static void Main(string[] args) {
			TestSignIn();
			TestWhereAmI();
			TestGetMediaInfo();
		}
	}
}
