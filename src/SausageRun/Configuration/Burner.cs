/*
 * Carries four float settings for a burner, each bound by XmlSerializer to its own child element
 * through the public get/set accessors; a child missing from the XML leaves that value at 0.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace SausageRun.Configuration {
    /// <summary>
    /// Burner.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="Burner")]
    public class Burner {
        /// <summary>
        /// Values are parsed culture-invariantly, so a fraction must be written with a dot, as in
        /// 0.5.
        /// </summary>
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
    }
}
