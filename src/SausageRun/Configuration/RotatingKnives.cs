/*
 * Carries three float settings for rotating knives, DistanceToActivate, Height and LoopDuration,
 * each bound by XmlSerializer to its own child element, with 0 left for any element the XML omits.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// RotatingKnives.
/// </summary>
namespace SausageRun.Configuration {
    /// <summary>
    /// Rotating knives.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="RotatingKnives")]
    public class RotatingKnives {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="DistanceToActivate", Type=typeof(float))]
        public float distanceToActivate {
            get;
            set;
        }
        
        /// <summary>
        /// Write fractions with a dot, as in 0.5, since floats are read culture-invariantly.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Height", Type=typeof(float))]
        public float height {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="LoopDuration", Type=typeof(float))]
        public float loopDuration {
            get;
            set;
        }
    }
}
