/*
 * Describes one modifier pickup from the XML, with its duration, velocity and scale. The text type
 * attribute maps to an ItemType the first time it is read.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace SausageRun.Configuration
{
    [XmlRoot(ElementName = "Modifier")]
    public class Modifier
	{
        private ItemType _type = ItemType.None;

        [XmlAttribute(AttributeName="type")]
        public string typeStr { get; set; }

        [XmlElement(ElementName = "Duration", Type = typeof(float))]
        public float duration { get; set; }

        [XmlElement(ElementName = "Velocity", Type = typeof(float))]
        public float velocity { get; set; }

        [XmlElement(ElementName = "Scale", Type = typeof(float))]
        public float scale { get; set; }

        /// <summary>
        /// Bun and Fridge map directly, UpArrow maps to Enlarge and DownArrow to Shrink. The match
        /// is case-sensitive, and any other string stays None.
        /// </summary>
        public ItemType type
        {
            get
            {
                if(_type == ItemType.None)
                {
                    switch(typeStr)
                    {
                        case "Bun":
                            _type = ItemType.Bun;
                            break;
                        case "Fridge":
                            _type = ItemType.Fridge;
                            break;
                        case "UpArrow":
                            _type = ItemType.Enlarge;
                            break;
                        case "DownArrow":
                            _type = ItemType.Shrink;
                            break;
                    }
                }
                return _type;
            }
        }
    }
}
