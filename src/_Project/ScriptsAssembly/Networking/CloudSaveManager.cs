/*
 * Maps save data types to the cloud keys for player and collage data, with the get and set calls
 * gated on IsCloudSaveAvailable.
 */
using MEC;
using UnityEngine;

public static class CloudSaveManager
{
	private const string CLOUD_SAVE_KEY_PLAYER = "florence_cloudData_player";
	private const string CLOUD_SAVE_KEY_COLLAGE = "florence_cloudData_collage";
	public static bool IsCloudSaveAvailable
	{
		get
		{
			// Reports false, so GetSaveData returns null and SetSaveData returns before any key
			// lookup.
			return false;
		}
	}
	private static string GetKeyFromDataType(DataType dataType)
	{
		switch(dataType)
		{
			case DataType.PlayerData:
				return CLOUD_SAVE_KEY_PLAYER;
			case DataType.CollageData:
				return CLOUD_SAVE_KEY_COLLAGE;
		}
		// Types missing from the switch log an error and give null.
		Debug.LogError("[CloudSaveManager] DataType." + dataType + " has not been configured");
		return null;
	}
	public static string GetSaveData(DataType dataType)
	{
		if (!IsCloudSaveAvailable)
		{
			return null;
		}
		GetKeyFromDataType(dataType);
		return null;
	}
	public static void SetSaveData(DataType dataType, string dataString)
	{
		if (!IsCloudSaveAvailable)
		{
			return;
		}
		GetKeyFromDataType(dataType);
	}

	#region Enums
	public enum DataType
	{
		PlayerData,
		CollageData
	}
	#endregion
}
