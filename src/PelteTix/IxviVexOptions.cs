/*
 * Plain serializable holder of five public option fields, with no behaviour.
 */
using UnityEngine;

namespace PelteTix
{
    [System.Serializable]
	public class IxviVexOptions {
        public string gender;
        public int yob;
        public double lat;
        public double lon;
        public int globalBannerRefreshInterval;
	}
}
