/*
 * Carries six float settings for a double vertical saw, each bound by XmlSerializer to a child
 * element through the public accessors; elements absent from the XML leave 0.
 */
using UnityEngine;

namespace SausageRun.Configuration {
    /// <summary>
    /// Double vertical saw.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="DoubleVerticalSaw")]
    public class DoubleVerticalSaw {
        /// <summary>
        /// The attributes are fully qualified, which is why this file compiles without a using for
        /// System.Xml.Serialization.
        /// </summary>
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
        /// Like every element here, this one is read culture-invariantly, so write fractions such
        /// as 0.25 with a dot.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="LoopOffset", Type=typeof(float))]
        public float loopOffset {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="WaitDuration", Type=typeof(float))]
        public float waitDuration {
            get;
            set;
        }
    }
}
