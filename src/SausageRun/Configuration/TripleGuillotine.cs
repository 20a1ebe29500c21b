/*
 * Carries eight float settings for a triple guillotine, which XmlSerializer reads and writes
 * through the public accessors, one child element per property, leaving 0 for any the XML omits.
 * The element names are identical to DoubleGuillotine's, though the two types share no base type.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace SausageRun.Configuration {
    /// <summary>
    /// Triple guillotine.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName="TripleGuillotine")]
    public class TripleGuillotine {
        /// <summary>
        /// The root name counts only when a TripleGuillotine is the document root; when it is
        /// nested, the enclosing member's mapping names the element.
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
        
        /// <summary>
        /// The XML must spell this Antecipation, matched case-sensitively; any other spelling is
        /// skipped and leaves 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Antecipation", Type=typeof(float))]
        public float antecipation {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="HitDuration", Type=typeof(float))]
        public float hitDuration {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="BlockDuration", Type=typeof(float))]
        public float blockDuration {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="RecoverDuration", Type=typeof(float))]
        public float recoverDuration {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Cooldown", Type=typeof(float))]
        public float cooldown {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Offset", Type=typeof(float))]
        public float offset {
            get;
            set;
        }
    }
}
