/*
 * Keeps scene changes in step across networked peers. When connected as server, it clears buffered
 * RPCs and broadcasts a buffered LoadLevel call, so later joiners receive it too. Each peer then
 * closes chat windows, pauses network messages while the map loads, and notifies every GameObject
 * afterwards. On disconnect it returns to the Join scene.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]public class NetworkLevelLoad : MonoBehaviour {
private float widthScale = Screen.width / 480f;
private float heightScale = Screen.height / 320f;
private string level = string.Empty;
private Chat chatScript;
private int lastLevelPrefix = 0;
private iAdLogin IAdLogin;


public virtual void Awake() {
    // Survives scene loads so the LoadLevel coroutine can resume after the map has changed.
    DontDestroyOnLoad(this);
    // Group 1 matches RemoveRPCsInGroup(1), which drops the previous buffered LoadLevel before a
    // new one is buffered.
    networkView.group = 1;
}

public virtual void Start() {
	IAdLogin = (iAdLogin)GameObject.Find("iAdLoginManager").GetComponent(typeof(iAdLogin));
    if (Network.peerType != NetworkPeerType.Disconnected) LevelLoad();
}

public virtual void LevelLoad() {

    if (Network.isServer) {
        Network.RemoveRPCsInGroup(0);
        Network.RemoveRPCsInGroup(1);
        // The prefix grows by one per load, for example from 3 to 4, so each load gets a prefix
        // different from the last.
        networkView.RPC("LoadLevel", RPCMode.AllBuffered, staticV.MapType, lastLevelPrefix + 1);
		if (staticV.DediServer) {
			MasterServer.RegisterHost(staticV.gameName, "Developer", staticV.MapType);
		}
    }
}

[RPC]
public virtual IEnumerator LoadLevel(string mapType, int levelPrefix) {
    lastLevelPrefix = levelPrefix;
    closeChats();
    Network.SetSendingEnabled(0, false);
    Network.isMessageQueueRunning = false;
    Network.SetLevelPrefix(levelPrefix);
    Application.LoadLevel(mapType);
    // Two frames are waited so the new scene is in place before messages resume.
    yield return null;
    yield return null;
    Network.isMessageQueueRunning = true;
    Network.SetSendingEnabled(0, true);
    
    UnityEngine.Object[] gameObjects = FindObjectsOfType(typeof(GameObject));
    for (int i=0; i<gameObjects.Length; i++) ((GameObject)gameObjects[i]).SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
}

public virtual void OnDisconnectedFromServer() {
    Application.LoadLevel("Join");
	if (IAdLogin)
		IAdLogin.createInt();
}

public virtual void OnPlayerDisconnected(NetworkPlayer player) {
    Network.RemoveRPCs(player);
    Network.DestroyPlayerObjects(player);
}

public virtual void closeChats() {
    Debug.Log("close chat 1");
    var chatsInList = GameObject.FindGameObjectsWithTag("Chat");
    for (int i=0; i<chatsInList.Length; i++) {
        Debug.Log("close chat 2");
        if (chatsInList[i]) {
            Debug.Log("close chat 3");
            chatScript = (Chat)chatsInList[i].GetComponent(typeof(Chat));
            if (chatScript) {
                Debug.Log("close chat 4");
                chatScript.CloseChatWindow();
            }
        }
    }
}
}
