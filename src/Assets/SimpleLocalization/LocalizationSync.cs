/*
 * Inspector settings for a spreadsheet: a table id, sheets by name and numeric id, a save folder,
 * and a CSV export URL pattern filled with the table id and then a sheet id.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.SimpleLocalization {
    [ExecuteInEditMode]
    public class LocalizationSync : MonoBehaviour {
        public string TableId;
        public Sheet[] Sheets;
        public UnityEngine.Object SaveFolder;
        private const string UrlPattern = "https://docs.google.com/spreadsheets/d/{0}/export?format=csv&gid={1}";
    }

    [Serializable]
    public struct Sheet {
        public string Name;
        public long Id;
    }
}
