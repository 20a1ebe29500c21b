/*
 * Holds the per-character tuning read with XmlSerializer: slow and fast speeds, acceleration,
 * drag, bending physics and one settings block per obstacle. Each XML element or attribute name
 * maps to a property through its attribute. The enum type is parsed from the "type" attribute the
 * first time it is read.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace SausageRun.Configuration
{
    [XmlRoot(ElementName = "Character")]
    public class Character
    {
        /// <summary>
        /// Caches the parsed type. None means it has not been parsed yet.
        /// </summary>
        private SausageType _type = SausageType.None;

        /// <summary>
        /// The raw "type" attribute text. The type property parses it case-insensitively.
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string typeStr { get; set;  }

        [XmlElement(ElementName = "ItemMinHeight", Type = typeof(float))]
        public float itemMinHeight { get; set; }

        [XmlElement(ElementName = "ItemMaxHeight", Type = typeof(float))]
        public float itemMaxHeight { get; set; }

        /// <summary>
        /// Slow and fast speeds each take "base" and "increase" attributes.
        /// </summary>
        [XmlElement(ElementName = "SlowSpeed", Type = typeof(SlowSpeed))]
        public SlowSpeed slowSpeed { get; set; }
        
        [XmlElement(ElementName = "FastSpeed", Type = typeof(FastSpeed))]
        public FastSpeed fastSpeed { get; set; }
        
        [XmlElement(ElementName = "Acceleration", Type = typeof(float))]
        public float acceleration { get; set; }

        /// <summary>
        /// The XML element Deacceleration fills dragK, so the XML must keep that spelling.
        /// </summary>
        [XmlElement(ElementName = "Deacceleration", Type = typeof(float))]
        public float dragK { get; set; }

        [XmlElement(ElementName = "Bending", Type = typeof(Bending))]
        public Bending bending { get; set; }
        
        /// <summary>
        /// Each obstacle element is read into its own class. An element missing from the XML leaves
        /// its property null.
        /// </summary>
        [XmlElement(ElementName = "VerticalSaw", Type = typeof(VerticalSaw))]
        public VerticalSaw verticalSaw { get; set; }
        
        [XmlElement(ElementName = "DoubleVerticalSaw", Type = typeof(DoubleVerticalSaw))]
        public DoubleVerticalSaw doubleVerticalSaw { get; set; }

       [XmlElement(ElementName = "Slicer", Type = typeof(Slicer))]
        public Slicer slicer { get; set; }
        
        [XmlElement(ElementName = "RotatingKnives", Type = typeof(RotatingKnives))]
        public RotatingKnives rotatingKnives { get; set; }

        [XmlElement(ElementName = "VerticalRotatingKnives", Type = typeof(VerticalRotatingKnives))]
        public VerticalRotatingKnives verticalRotatingKnives { get; set; }

        [XmlElement(ElementName = "HorizontalRotatingKnives", Type = typeof(HorizontalRotatingKnives))]
        public HorizontalRotatingKnives horizontalRotatingKnives { get; set; }
        
        [XmlElement(ElementName = "Burner", Type = typeof(Burner))]
        public Burner burner { get; set; }
        
        [XmlElement(ElementName = "DoubleBurner", Type = typeof(DoubleBurner))]
        public DoubleBurner doubleBurner { get; set; }

        [XmlElement(ElementName = "TripleBurner", Type = typeof(TripleBurner))]
        public TripleBurner tripleBurner { get; set; }
        
        [XmlElement(ElementName = "Guillotine", Type = typeof(Guillotine))]
        public Guillotine guillotine { get; set; }
        
        [XmlElement(ElementName = "DoubleGuillotine", Type = typeof(DoubleGuillotine))]
        public DoubleGuillotine doubleGuillotine { get; set; }

        [XmlElement(ElementName = "TripleGuillotine", Type = typeof(TripleGuillotine))]
        public TripleGuillotine tripleGuillotine { get; set; }
        
        [XmlElement(ElementName = "Dicer", Type = typeof(Dicer))]
        public Dicer dicer { get; set; }
        
        [XmlElement(ElementName = "Hammer", Type = typeof(Hammer))]
        public Hammer hammer { get; set; }

        /// <summary>
        /// The first read runs Enum.Parse, which throws on a null or unknown name. A name that
        /// parses to None is parsed again on every read.
        /// </summary>
        public SausageType type {
            get {
                if(_type == SausageType.None)
                {
                    _type = (SausageType)System.Enum.Parse(typeof(SausageType), typeStr, true);
                }
                return _type;
            }
        }
    }
    
    /// <summary>
    /// Both speed classes read "base" into baseSpeed and "increase" into increase. CameraManager
    /// reads fastSpeed.baseSpeed as its reference speed.
    /// </summary>
    [XmlRoot(ElementName = "SlowSpeed")]
    public class SlowSpeed
    {
        [XmlAttribute(AttributeName = "base")]
        public float baseSpeed { get; set; }

        [XmlAttribute(AttributeName = "increase")]
        public float increase { get; set; }
    }
    
    [XmlRoot(ElementName = "FastSpeed")]
    public class FastSpeed
    {
        [XmlAttribute(AttributeName = "base")]
        public float baseSpeed { get; set; }

        [XmlAttribute(AttributeName = "increase")]
        public float increase { get; set; }
    }

    [XmlRoot(ElementName = "Bending")]
    public class Bending
    {
        [XmlElement(ElementName = "AngleDecay", Type = typeof(float))]
        public float angleDecay { get; set; }

        [XmlElement(ElementName = "MaxBending", Type = typeof(float))]
        public float maxBending { get; set; }

        [XmlElement(ElementName = "BendingVelocity", Type = typeof(float))]
        public float bendingVelocity { get; set; }

        /// <summary>
        /// The property names must match the XML exactly, including InnertiaAcceleration.
        /// </summary>
        [XmlElement(ElementName = "InnertiaAcceleration", Type = typeof(float))]
        public float innertiaAcceleration { get; set; }

        [XmlElement(ElementName = "AngularDragK", Type = typeof(float))]
        public float angularDragK { get; set; }
        
        [XmlElement(ElementName = "RestitutionK", Type = typeof(float))]
        public float restitutionK { get; set; }
    }
    
    /// <summary>
    /// Timing and size settings for the vertical saw, all read as floats.
    /// </summary>
    [XmlRoot(ElementName = "VerticalSaw")]
    public class VerticalSaw
    {
        [XmlElement(ElementName = "DistanceToActivate", Type = typeof(float))]
        public float distanceToActivate { get; set; }

        [XmlElement(ElementName = "Height", Type = typeof(float))]
        public float height { get; set; }

        [XmlElement(ElementName = "Length", Type = typeof(float))]
        public float length { get; set; }

        [XmlElement(ElementName = "LoopDuration", Type = typeof(float))]
        public float loopDuration { get; set; }

        [XmlElement(ElementName = "WaitDuration", Type = typeof(float))]
        public float waitDuration { get; set; }
    }
}
