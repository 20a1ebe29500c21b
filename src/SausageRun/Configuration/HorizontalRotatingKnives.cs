/*
 * Carries five float settings for horizontal rotating knives, each bound by XmlSerializer to a
 * child element; missing elements leave 0. VerticalRotatingKnives declares the same five element
 * names, and the two types share no base type.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace SausageRun.Configuration {
    /// <summary>
    /// Horizontal rotating knives.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="HorizontalRotatingKnives")]
    public class HorizontalRotatingKnives {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="DistanceToActivate", Type=typeof(float))]
        public float distanceToActivate {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Height", Type=typeof(float))]
        public float height {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Length", Type=typeof(float))]
        public float length {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="LoopDuration", Type=typeof(float))]
        public float loopDuration {
            get;
            set;
        }
        
        /// <summary>
        /// MoveLoopDuration is a separate element from LoopDuration; each maps only to the property
        /// whose attribute names it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="MoveLoopDuration", Type=typeof(float))]
        public float moveLoopDuration {
            get;
            set;
        }
    }
}
