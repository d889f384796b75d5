/*
 * Base state shared by marker shapes: a display name, a random GUID, a numeric identifier and
 * pending rotate/flip settings. Subclasses supply Offset to move their own geometry. SetRotateFlip
 * only records the image rectangle, rotation and mirror mode and raises the dirty flag; no
 * rotation is applied here.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos.IR;
    using System;
    using System.Drawing;
    using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

    public abstract class Marker : IMarker
    {
        protected string _name;
        protected Guid _uniqueIdentifier;
        protected RotateFlipType? _rotateType;
        protected Rectangle _imageRect;
        protected MirrorMode _flipType;
        protected bool _isdirty;
        protected int _identifier;

        /// <summary>
        /// The name is "Mk" followed by the id, so id 7 gives "Mk7". Every instance gets a fresh
        /// GUID, so two markers with the same id still differ in UniqueIdentifier.
        /// </summary>
        public Marker(int id)
        {
            _name = string.Format("Mk{0}", id);
            _uniqueIdentifier = Guid.NewGuid();
            _identifier = id;
        }

        /// <summary>
        /// Empty name and identifier 0, but still a fresh GUID.
        /// </summary>
        public Marker()
        {
            _name = "";
            _uniqueIdentifier = Guid.NewGuid();
            _identifier = 0;
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public virtual Guid UniqueIdentifier
        {
            get
            {
                return _uniqueIdentifier;
            }
            set
            {
                _uniqueIdentifier = value;
            }
        }

        /// <summary>
        /// A null rotationType means no rotation. The values are stored exactly as given and
        /// _isdirty is set to true; nothing in this class clears the flag again.
        /// </summary>
        public virtual void SetRotateFlip(Rectangle imageRectBeforeRotation, RotateFlipType? rotationType, MirrorMode flipType)
        {
            _rotateType = rotationType;
            _imageRect = imageRectBeforeRotation;
            _flipType = flipType;
            _isdirty = true;
        }

        /// <summary>
        /// Internal, so the numeric id can be read or changed only within this assembly, unlike
        /// Name and UniqueIdentifier.
        /// </summary>
        internal int Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                _identifier = value;
            }
        }

        public abstract void Offset(Point point);
    }
}
