/*
 * The root of the game configuration XML. It holds a version attribute, scoring and spacing
 * numbers, and three lists. Each list sits in a Coins, Modifiers or Characters container element
 * whose children are Coin, Modifier or Character entries, read through the classes of those names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SausageRun.Configuration
{
    [XmlRoot(ElementName = "Config")]
    public class Config
    {
        /// <summary>
        /// Read from the "version" attribute of the root element as a float.
        /// </summary>
        [XmlAttribute(AttributeName = "version")]
        public float version { get; set; }

        [XmlElement(ElementName = "MinScoreRVCoins", Type = typeof(int))]
        public int minScoreRVCoins {get;set;}

        [XmlElement(ElementName = "ChangeColorDistance", Type = typeof(int))]
        public int changeColorDistance {get;set;}

        [XmlElement(ElementName = "DistancePerScore", Type = typeof(int))]
        public int distancePerScore {get;set;}

        /// <summary>
        /// Minimum and maximum distances come in pairs. Nothing here checks that min is at most
        /// max.
        /// </summary>
        [XmlElement(ElementName = "MinObstacleDistance", Type = typeof(float))]
        public float minObstacleDistance {get;set;}

        [XmlElement(ElementName = "MaxObstacleDistance", Type = typeof(float))]
        public float maxObstacleDistance {get;set;}

        [XmlElement(ElementName = "MinModifierDistance", Type = typeof(float))]
        public float minModifierDistance {get;set;}

        [XmlElement(ElementName = "MaxModifierDistance", Type = typeof(float))]
        public float maxModifierDistance {get;set;}

        [XmlElement(ElementName = "MinDistanceFirstCoin", Type = typeof(float))]
        public float minDistanceFirstCoin {get;set;}

        [XmlElement(ElementName = "MinDistanceLastCoin", Type = typeof(float))]
        public float minDistanceLastCoin {get;set;}

        [XmlElement(ElementName = "MaxDistanceLastCoin", Type = typeof(float))]
        public float maxDistanceLastCoin {get;set;}

        /// <summary>
        /// XmlArray names the wrapping element and XmlArrayItem names each child, as in Coins
        /// containing Coin entries.
        /// </summary>
        [XmlArrayItem(ElementName = "Coin")]
        [XmlArray(ElementName = "Coins")]
        public List<Coin> coins { get; set; }

        [XmlArrayItem(ElementName = "Modifier")]
        [XmlArray(ElementName = "Modifiers")]
        public List<Modifier> modifiers { get; set; }

        [XmlArrayItem(ElementName = "Character")]
        [XmlArray(ElementName = "Characters")]
        public List<Character> characters { get; set; }
    }
}
