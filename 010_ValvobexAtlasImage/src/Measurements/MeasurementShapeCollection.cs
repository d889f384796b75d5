/*
 * Holds an ordered list of measurement shapes of one kind for an image and republishes their
 * events. Add subscribes the collection to each shape's Changed event and raises Added. Remove
 * detaches the shape, deletes it from the image frame's own measurement store and raises Removed.
 * Any change on a held shape is forwarded through the collection's Changed event.
 */
namespace Valvobex.Atlas.Image.Measurements
{
    using Cronos.IR;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public abstract class MeasurementShapeCollection<T> : IEnumerable<T>, IEnumerable where T : MeasurementShape
    {
        readonly internal List<T> _measurementShapes = new List<T>();

        internal readonly IrsdkWrapper _irsdk;

        internal MeasurementShapeCollection(IrsdkWrapper image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            _irsdk = image;
        }

        public int Count
        {
            get { return _measurementShapes.Count; }
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= _measurementShapes.Count)
                    throw new ArgumentOutOfRangeException();

                return _measurementShapes[index];
            }
        }

        public bool Contains(T shape)
        {
            return _measurementShapes.Contains(shape);
        }

        public bool Remove(T measurementShape)
        {
            var retVal = _measurementShapes.Remove(measurementShape);

            // Deltas are removed from the frame's delta list by matching UniqueIdentifier,
            // stopping at the first match. Other shapes are removed through RemoveShape by
            // identity.
            if (measurementShape is MeasurementDelta)
            {
                var deltas = _irsdk.Frame as Cronos.IR.Formats.IDeltas;
                if (deltas != null)
                {
                    if (deltas.Deltas != null)
                        {
                            var guid = measurementShape.Identity;
                            for (var i = 0; i < deltas.Deltas.Count; i++)
                                if (deltas.Deltas[i].UniqueIdentifier == guid)
                                {
                                    deltas.Deltas.RemoveAt(i);
                                    break;
                                }
                        }
                }
            }
            else
            {
                var measurements = _irsdk.Frame as Cronos.IR.Formats.IMeasurements;
                if (measurements != null)
                {
                    {
                        measurements.RemoveShape(measurementShape.Identity);
                    }

                }
            }

            // The frame removal above runs even if the shape was not in this list. Unsubscribing
            // and the Removed event happen only when the list actually held it.
            if (retVal)
            {
                measurementShape.Changed -= shape_Changed;
                MeasurementEventArgs args = new MeasurementEventArgs(measurementShape);
                OnRemoved(args);
            }

            return retVal;
        }

        public void Clear()
        {
            // Iterates over a snapshot, because Remove changes the underlying list.
            foreach (T shape in _measurementShapes.ToArray())
            {
                this.Remove(shape);
            }
        }

        public event EventHandler<MeasurementEventArgs> Added;
        public event EventHandler<MeasurementEventArgs> Removed;
        public event EventHandler<MeasurementEventArgs> Changed;

        public IEnumerator<T> GetEnumerator()
        {
            return _measurementShapes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected void Add(T measurementShape)
        {
            if (measurementShape == null)
            {
                // A null shape throws InvalidOperationException, not ArgumentNullException.
                throw new InvalidOperationException("Shape is null");
            }

            // The shape is subscribed before it is stored, and Added is raised last, so an Added
            // handler sees the shape already in the list and already wired.
            measurementShape.Changed += shape_Changed;
            _measurementShapes.Add(measurementShape);
            
            MeasurementEventArgs args = new MeasurementEventArgs(measurementShape);
            OnAdded(args);
        }

        void shape_Changed(object sender, MeasurementEventArgs e)
        {
            OnChanged(e);
        }

        public void Invalidate()
        {
            // Each shape's Invalidate raises its own Changed event, so this yields one collection
            // Changed event per shape.
            foreach (T shape in _measurementShapes.ToArray())
            {
                shape.Invalidate();
            }
        }

        internal T GetByIdentity(int identity)
        {
            return _measurementShapes.Find(x => x.Identity.CompareTo(identity) == 0);
        }

        protected virtual void OnAdded(MeasurementEventArgs e)
        {
            if (Added != null)
                Added(this, e);
        }

        protected virtual void OnRemoved(MeasurementEventArgs e)
        {
            if (Removed != null)
                Removed(this, e);
        }

        protected virtual void OnChanged(MeasurementEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        public void Move(int originalIndex, int newIndex)
        {
            // Ordinary list indexing applies: an invalid index throws, and newIndex counts
            // positions after the removal. No event is raised for the reorder.
            var shape = _measurementShapes[originalIndex];
            _measurementShapes.RemoveAt(originalIndex);
            _measurementShapes.Insert(newIndex, shape);
        }

        public int IndexOf(T item)
        {
            // Returns -1 when the item is absent.
            return (_measurementShapes.IndexOf(item));
           
        }
    }
}
