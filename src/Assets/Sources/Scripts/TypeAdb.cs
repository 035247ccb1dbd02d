/*
 * Serializable name and key string pair, so Unity can store it in serialized fields.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Assets.Sources.Scripts
{
    [Serializable]
    public struct TypeAdb
    {
        public string NameAdb;
        public string KeyAdb;
    }
}
