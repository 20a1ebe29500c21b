/*
 * Carries five float settings for a triple burner, each filled by XmlSerializer from the child
 * element named in its attribute; omitted elements leave 0. The element names are identical to
 * DoubleBurner's, so the same child elements fit either type.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace SausageRun.Configuration {
    /// <summary>
    /// Triple burner.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="TripleBurner")]
    public class TripleBurner {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="DistanceToActivate", Type=typeof(float))]
        public float distanceToActivate {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Antecipation", Type=typeof(float))]
        public float antecipation {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="ActiveDuration", Type=typeof(float))]
        public float activeDuration {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Cooldown", Type=typeof(float))]
        public float cooldown {
            get;
            set;
        }
        
        /// <summary>
        /// Offset, like the rest, is parsed culture-invariantly, so 0.75 works while 0,75 makes
        /// deserialization throw.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Offset", Type=typeof(float))]
        public float offset {
            get;
            set;
        }
    }
}
