/*
 * Describes one coin kind from the XML, with its size and base value. FinalValue applies the piggy
 * bank multiplier on every read. The type attribute maps to an ItemType the first time it is
 * needed.
 */
using UnityEngine;
using System.Xml.Serialization;
using SausageRun.Managers;

namespace SausageRun.Configuration
{
    [XmlRoot(ElementName = "Coin")]
    public class Coin
    {
        private ItemType _type = ItemType.None;

        [XmlAttribute(AttributeName = "type")]
        public string typeStr { get; set;  }

        [XmlElement(ElementName = "Size", Type = typeof(float))]
        public float size { get; set; }

        [XmlElement(ElementName = "Value", Type = typeof(int))]
        public int value { get; set; }

        /// <summary>
        /// For example, a value of 5 with a multiplier of 2 gives 10.
        /// </summary>
        public int FinalValue { get { return value * PiggyBankManager.Multiplier; } }
        public ItemType type
        {
            get
            {
                if(_type == ItemType.None)
                {
                    // The match is case-sensitive. Any other string leaves None and is checked
                    // again on the next read.
                    switch(typeStr)
                    {
                        case "Default":
                            _type = ItemType.Coin;
                            break;
                        case "Special":
                            _type = ItemType.CoinSpecial;
                            break;
                    }
                }
                return _type;
            }
        }
    }
}
