using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the rewards for a redeemed coupon. The JSON constructor never leaves data null.
/// </summary>
public class CouponServerData {
    public CouponServerData.Reward[] data;

    /// <summary>
    /// 지급해줄 "보상" 리스트
    /// </summary>
    public CouponServerData(CouponServerData.Reward[] _data) {
        data = _data;
    }

    /// <summary>
    /// 서버 통신을 통해 받아오는 JSON Data "보상" 리스트 Parse
    /// </summary>
    public CouponServerData(JSONObject json) {
        // A missing "data" key or a non-list value gives an empty array, so callers can loop
        // without a null check.
        if (json["data"] == null || json["data"].list==null) {
            UnityEngine.Debug.Log(" json [data].list is null");
            data = new CouponServerData.Reward[0];
            return;
        }

        List<JSONObject> list = json["data"].list;
        data = new CouponServerData.Reward[list.Count];
        for (int i = 0; i < list.Count; i++) {
            data[i] = new CouponServerData.Reward(list[i]);
        }
    }

    /// <summary>
    /// 보상 객체
    /// </summary>
    public class Reward {
        public Reward(int _compIdx, int _compCnt, string _compDes) {
            compIdx = _compIdx;
            compCnt = _compCnt;
            compDesc = _compDes;
        }

        /// <summary>
        /// Json 보상 객체 Parse
        /// </summary>
        public Reward(JSONObject json) {
            compIdx = (int)json["compIdx"].n;		
            compCnt = (int)json["compCnt"].n;		
            compDesc = json["compDesc"].str;
        }

        public int compIdx { get; private set; }    // 보상 번호
        public int compCnt { get; private set; }        // 수량 
        public string compDesc { get; private set; } // 보상 설명
    }
}
