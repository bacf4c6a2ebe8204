using UnityEngine;
using System.Collections;
using Newtonsoft.Json;

// サーバー通信 (AsyncProcess に渡す)
//
// Wire format (the server stand-in answers the same):
//   Request:  POST to NetConf.Instance.URL as is (ReleaseServer: http://127.0.0.1:18080/), sent by VALVOLOR with a WWWForm,
//             so the body is application/x-www-form-urlencoded with two fields:
//               protocol = (int)TSend.GetProtocol()  (E_PROTOCOL value, decimal)
//               data     = JSON object of TSend's public fields, Newtonsoft.Json defaults: declared field names, enums as
//                          numbers, byte[] as base64, nulls written. It includes NetworkSendData's tokenID, sessionID,
//                          connectionID (same on retries of one request), c_version, pl, deviceType, clientSettings, locale.
//             VALVOLOR sends back the Cookie of the last SET-COOKIE.
//   Answer:   HTTP 200, body one JSON object holding NetworkRecieveData's fields (errorCode: 0 = success, else an E_ERROR /
//             server code; tokenID, d5_path, d_path_n, crc_d, crc_s, nv, mt_st, mt_ed, cm {er, erc, msg}, param ...) and,
//             at the same level, TRecv's own fields. Missing fields keep the receive class's defaults.
//   It is decoded first as NetworkRecieveData (session state is applied, errorCode checked), then as TRecv.
//   No answer / HTTP error / timeout: retried m_nAutoRetry times, then (m_isAutoDispErrorMessage) the player is asked to
//   retry; a refusal ends with E_ERROR.NETWORK_ERROR. An answer that is not JSON ends with E_ERROR.RESPONSE_ERROR.
//   errorCode != 0 ends with m_nErrorCode = errorCode, m_szErrorMessage = cm.msg (except UserBatchStatus.Batch = 9001:
//   success, the caller reads result.errorCode). A cm.msg is shown in a dialog when
//   m_isAutoDispErrorMessage; cm.er = true with errorCode 0 fails with cm.erc.
public class AsyncProcess_Network<TSend, TRecv> : AsyncProcess_BaseClass
	where TSend : NetworkSendData
	where TRecv : NetworkRecieveData
{
	private static readonly JsonSerializerSettings m_cJsonSettings = new JsonSerializerSettings {
		ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
	};

	protected TSend m_cSendData;

	public AsyncProcess_Network(TSend sendData)
	{
		m_cSendData = sendData;
	}

	public override AsyncProcess_ResultData CreateResultData() { return new AsyncProcess_ResultData_Network<TRecv>(); }

	public override IEnumerator ProcessMethod()
	{
		var result = m_cResultData as AsyncProcess_ResultData_Network<TRecv>;

		NetConf.Instance.Init();
		if (m_cSendData.c_version == 0)
		{
			m_cSendData.c_version = NetConf.Instance.VERSION;
		}
		int protocol = (int)m_cSendData.GetProtocol();
		string json = JsonConvert.SerializeObject(m_cSendData, m_cJsonSettings);

		// 送信 (失敗時は再試行)
		string text = null;
		int nRetry = 0;
		while (text == null)
		{
			WWWForm form = new WWWForm();
			form.AddField("protocol", protocol);
			form.AddField("data", json);
			VALVOLOR www = new VALVOLOR(NetConf.Instance.URL, form);
			IEnumerator it = www.WaitEnd();
			while (it.MoveNext())
			{
				m_cManager.SetProgress(www.progress);
				yield return it.Current;
			}
			string error = www.error;
			if (error == null)
			{
				text = www.text;
			}
			www.Dispose();
			if (text != null)
			{
				break;
			}

			Debug.LogWarning("AsyncProcess_Network " + (E_PROTOCOL)protocol + " error: " + error);
			if (nRetry < m_cManager.m_nAutoRetry)
			{
				nRetry++;
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			if (m_cManager.m_isAutoDispErrorMessage)
			{
				string retryMessage = (LocalizationManager.instance != null) ? LocalizationManager.instance.GetLocalizedValue("MSG_ERROR_RETRY_CONNECTION") : string.Empty;
				AsyncProcess_Coroutine c = m_cManager.YesNo((retryMessage != string.Empty) ? retryMessage : "Connection failed. Retry?", true);
				if (c != null)
				{
					yield return c;
					if (m_cManager.yesnoResult)
					{
						nRetry = 0;
						continue;
					}
				}
			}
			m_cManager.Error((int)E_ERROR.NETWORK_ERROR, error);
			yield break;
		}
		m_cManager.SetProgress(1.0f);

		// 共通部の解読と反映
		NetworkRecieveData baseData = Decode<NetworkRecieveData>(text);
		if (baseData == null)
		{
			m_cManager.Error((int)E_ERROR.RESPONSE_ERROR, "Invalid response");
			yield break;
		}
		ApplyCommonData(baseData);
		result.errorCode = baseData.errorCode;

		string message = null;
		if (baseData.cm != null && !string.IsNullOrEmpty(baseData.cm.msg))
		{
			message = baseData.cm.msg;
			if (baseData.param != null && baseData.param.Length > 0)
			{
				try { message = string.Format(message, baseData.param); } catch (System.FormatException) { }
			}
			if (m_cManager.m_isAutoDispErrorMessage)
			{
				AsyncProcess_Coroutine c = m_cManager.Confirm(message, baseData.cm.er || baseData.errorCode != 0);
				if (c != null)
				{
					yield return c;
				}
			}
		}
		int errorCode = baseData.errorCode;
		if (errorCode == 0 && baseData.cm != null && baseData.cm.er)
		{
			errorCode = (baseData.cm.erc != 0) ? baseData.cm.erc : (int)E_ERROR.SYSTEM_ERROR;
		}
		// UserBatchStatus.Batch (サーバーバッチ処理中) は成功扱いで errorCode を呼び出し側が見る
		if (errorCode != 0 && errorCode != (int)CationGameController.UserBatchStatus.Batch)
		{
			m_cManager.Error(errorCode, message);
			yield break;
		}

		// 個別部
		result.recieveData = Decode<TRecv>(text);
		if (result.recieveData == null)
		{
			m_cManager.Error((int)E_ERROR.RESPONSE_ERROR, "Invalid response");
		}
	}

	private static T Decode<T>(string text) where T : class
	{
		try
		{
			return JsonConvert.DeserializeObject<T>(text, m_cJsonSettings);
		}
		catch (System.Exception e)
		{
			Debug.LogError("AsyncProcess_Network decode " + typeof(T).Name + ": " + e.Message);
			return null;
		}
	}

	// トークン・データ保存先/CRC・最新バージョン・メンテナンス時間
	private static void ApplyCommonData(NetworkRecieveData data)
	{
		if (!string.IsNullOrEmpty(data.tokenID))
		{
			NetworkSendData.SetToken(data.tokenID);
		}
		if (!string.IsNullOrEmpty(data.d5_path))
		{
			NetConf.Instance.SaveDownloadPath(data.d5_path);
		}
		if (!string.IsNullOrEmpty(data.d_path_n))
		{
			NetConf.Instance.SaveDataPath(data.d_path_n);
		}
		if (!string.IsNullOrEmpty(data.crc_d))
		{
			NetConf.Instance.SaveDataCRC_Data(data.crc_d);
		}
		if (!string.IsNullOrEmpty(data.crc_s))
		{
			NetConf.Instance.SaveDataCRC_Script(data.crc_s);
		}
		if (data.nv > 0)
		{
			NetConf.Instance.SaveNewestVersion(data.nv);
		}
		GameWorkData.Instance.maintenanceStart = (data.mt_st != null) ? data.mt_st : string.Empty;
		GameWorkData.Instance.maintenanceEnd = (data.mt_ed != null) ? data.mt_ed : string.Empty;
	}
}

// 通信の結果
public class AsyncProcess_ResultData_Network<T> : AsyncProcess_ResultData where T : NetworkRecieveData
{
	// 受信データ (失敗時は null)
	public T recieveData = null;
	// サーバーの errorCode
	public int errorCode = -1;
}
