/*
 * Holds global build settings as mutable static fields; the static constructor calls init, which
 * switches to production values when release is set.
 */
using UnityEngine;

public static class Property {
	
	/// 設定
	
	// Bundle Identifier
	public static string BundleIdentifier = "com.example.app";
	// EN 専用 バイナリー
	public static bool enBinary = false;
	// EN専用
	public static string enIdentifier = "com.example.app";
	
	// DEV_URL
	public static string DEVELOPMENT_API_URL =
		"http://stg.api.example/";
	// PRODUCTION URL
	public static string PRODUCTION_API_URL =
		"https://api.example/";

	// SAVEVerstion
	public static string SAVE_VERSION = "10011";
	// Release flag
	public static bool release=true;
	
	// Language
	public static SystemLanguage language = SystemLanguage.English;
	
	// Target Language
	public static  SystemLanguage targetLanguage = SystemLanguage.English;
	
	// LanguageIndex
	public static int LanguageIndex=1;
	
	// Analytics
	public static bool analytics = false;
	
	// DebugMax
	public static bool debugMax = false;
	
	// DebugLog
	public static bool debugLog = true;
	
	// DebugFlag
	public static bool debugFlag = false;

	// ゲーム領域
	public static Vector3 screen = new Vector3(480,800,0);
	
    // API_URL
    public static string ApiUrl = DEVELOPMENT_API_URL;
	
	// Initialize
	static Property() {
		// Field initializers run first, in text order, so ApiUrl starts as the development value
		// before init may replace it.
		init();
	}
	
	// SAVEVersion
	public static string SaveVersion() {
		// Appends an underscore: with release set, SAVE_VERSION becomes "9999", so this returns
		// "9999_".
		return SAVE_VERSION + "_";
	}
	
	// Init
	public static void init() {
		// Calling init again reapplies the same values.
		if (release) {
			SAVE_VERSION = "9999";
			analytics = true;
			debugMax = false;
			debugLog = false;
			debugFlag = false;
            ApiUrl = PRODUCTION_API_URL;
			// The EN identifier is applied only in release builds.
			if (enBinary) {
				BundleIdentifier = enIdentifier;
			}
		}
	}
}
