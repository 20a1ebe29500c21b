/*
 * Carries four float settings for a slicer, bound by XmlSerializer to child elements through the
 * public accessors; absent elements leave 0. HorizontalRotatingKnives and VerticalRotatingKnives
 * carry these same four names plus MoveLoopDuration.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace SausageRun.Configuration {
    /// <summary>
    /// Slicer.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="Slicer")]
    public class Slicer {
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
        
        /// <summary>
        /// Invalid float text here makes the whole deserialization throw instead of defaulting to
        /// 0.
        /// </summary>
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
    }
}
