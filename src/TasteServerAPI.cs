/*
 * Builds the two relation requests. relation/save sends every world's achievement bits plus the
 * option settings, and relation/load sends a code and password. Both go through ServerManager with
 * the saved user ID.
 */
using System.Collections.Generic;
using Garvevik;
using MiniJSON;

public class TasteServerAPI: ServerAPI {
	
	// 引き継ぎ API
	static string GET_RELATION_CODE = "relation/save";
	static string GET_RELATION_DATA = "relation/load";
	public static void GetRelationCode( ServerManager.Response response, ServerManager.ResponseOnError onError = null){
		
		string apiUrl = ServerManager.GetApiURL(GET_RELATION_CODE);
		var param = ServerManager.GetCommonJsonDictionary();
		IDictionary<string, string> relationData = new Dictionary<string, string>();
		// Keys run world1 to worldN, one for each world from 1 to Taste.WorldCount.
		for( int i=1;i<=Taste.WorldCount;++i)
		{
			int worldBits = DataController.GetWorldAchieve( i);
			// Each world becomes a binary string left-padded to 18 characters, e.g. 5 gives
			// 000000000000000101. PadLeft never truncates, so values with more bits stay longer.
			relationData.Add(string.Format("world{0}", i), System.Convert.ToString(worldBits, 2).PadLeft(18, '0'));
		}
		// オプション設定
		relationData.Add("option", DataController.GetOptionString());
		param.Add( "relation_data", relationData);

		SingletonMonoBehaviour<ServerManager>.Instance.Request(apiUrl, SaveDataManager.user_id, param, response, onError );
	}

	public static void GetRelationData( string code, string pass, ServerManager.Response response, ServerManager.ResponseOnError onError = null){
		string apiUrl = ServerManager.GetApiURL( GET_RELATION_DATA);
		var param = ServerManager.GetCommonJsonDictionary();
		IDictionary<string, string> relationData = new Dictionary<string, string>();
		relationData.Add( "relation_id", code);
		relationData.Add( "password", pass);
		param.Add( "relation_data", relationData);

		SingletonMonoBehaviour<ServerManager>.Instance.Request(apiUrl, SaveDataManager.user_id, param, response, onError );
	}
}
