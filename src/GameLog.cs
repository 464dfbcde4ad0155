/*
 * Keeps an encrypted, '|'-separated log under each PlayerPrefs key. Adding "b" to a log holding
 * "a" stores "a|b".
 */
using UnityEngine;

using GameSecurity;
public class GameLog {
	public static void AddLog(string key, string text){
		if(PlayerPrefs.HasKey(key)){
			try{
				// If the stored value cannot be decrypted, the old entries are dropped and only
				// the new text is kept.
				PlayerPrefs.SetString(key, StringCipher.Encrypt(StringCipher.Decrypt(PlayerPrefs.GetString(key)) + '|' + text));
			}catch{
				PlayerPrefs.SetString(key, StringCipher.Encrypt(text));
			}
		}else{
			PlayerPrefs.SetString(key, StringCipher.Encrypt(text));
		}
	}
	
	public static string GetLog(string key){
		if(PlayerPrefs.HasKey(key)){
			try{
				return StringCipher.Decrypt(PlayerPrefs.GetString(key));
			}catch{
				// Unreadable data is deleted and reported as null, the same as a missing key.
				PlayerPrefs.DeleteKey(key);
				return null;
			}
		}else{
			return null;
		}
	}
	
	public static void ClearLog(string key){
		if(PlayerPrefs.HasKey(key)){
			PlayerPrefs.DeleteKey(key);
		}
	}
}
