/*
 * Holds one event record read from server JSON: Parse copies the event's string fields, then
 * builds a Reward for each entry of the compList array, and each Reward fills itself from its own
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  이벤트 서버에서 json 파싱
/// </summary>
public class DataServerEvent {
    public string evtId;
    public string evtName;
    public string evtStartTime;
    public string evtEndTime;
    public string appId;
    public Reward[] compList;


    public DataServerEvent() {
    }

    public void Parse(JSONObject json) {
        evtId = json["evtId"].str;
        evtName = json["evtName"].str;
        evtStartTime = json["evtStartTime"].str;
        evtEndTime = json["evtEndTime"].str;
        appId = json["appId"].str;

        List<JSONObject> list = json["compList"].list;
        compList = new Reward[list.Count];
        for (int i = 0; i < compList.Length; i++) {
            compList[i] = new Reward();
            compList[i].Parse(list[i]);
        }
    }

    public class Reward {
        public int compIdx;
        public int compCnt;
        public string compDesc;

        public Reward() {
        }

        public void Parse(JSONObject json) {
            // The JSON number is cast to int, so a fractional value is truncated, e.g. 2.9 becomes
            // 2.
            compIdx = (int)json["compIdx"].n;
            compCnt = (int)json["compCnt"].n;
            compDesc = json["compDesc"].str;
        }
    }
}
