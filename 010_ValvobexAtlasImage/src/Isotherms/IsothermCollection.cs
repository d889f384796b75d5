using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Isotherms;

namespace Valvobex.Atlas.Image.Isotherms
{
    /// <summary>
    /// Collection of all isotherms.
    /// </summary>
    public class IsothermCollection : IEnumerable<Isotherm>
    {
        /// <summary>
        /// IrsdkWrapper object.
        /// </summary>
        private readonly IrsdkWrapper _irsdk = null;

        /// <summary>
        /// List of isotherms.
        /// </summary>
        private readonly List<Isotherm> _isothermList = new List<Isotherm>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IsothermCollection"/> class.
        /// </summary>
        /// <param name="irsdk">
        /// IrsdkWrapper object.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="irsdk"/> is null.
        /// </exception>
        internal IsothermCollection(IrsdkWrapper irsdk)
        {
            // Every add, remove and clear works on the wrapper's current Frame, so the collection
            // cannot work without one.
            if (irsdk == null)
            {
                throw new ArgumentNullException("isotherm");
            }
            _irsdk = irsdk;
        }

        /// <summary>
        /// Gets number of isotherms in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _isothermList.Count;
            }
        }

        /// <summary>
        /// Gets the object with the specified index.
        /// </summary>
        /// <param name="index">
        /// Zero-based index of the object to get.
        /// </param>
        /// <returns>
        /// Isotherm object at the specified index.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is out of range.
        /// </exception>
        public Isotherm this[int index]
        {
            get
            {
                // The bounds are checked here, so callers get the out-of-range exception from this
                // collection rather than from the inner list.
                if (index < 0 || index >= _isothermList.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return _isothermList[index];
            }
        }

        /// <summary>
        /// Add a new isotherm to the collection.
        /// </summary>
        /// <returns>
        /// Object that represent an above isotherm. If operation fails null reference is returned instead.
        /// </returns>
        public IsothermAbove AddAbove()
        {
            // Add returns null when the current frame holds no isotherms, and the cast then yields
            // null too, so callers must check the result.
            return Add(IsothermType.Above) as IsothermAbove;
        }

        /// <summary>
        /// Add a new isotherm to the collection.
        /// </summary>
        /// <returns>
        /// Object that represent a below isotherm. If operation fails null reference is returned instead.
        /// </returns>
        public IsothermBelow AddBelow()
        {
            return Add(IsothermType.Below) as IsothermBelow;
        }

        /// <summary>
        /// Add a new isotherm to the collection.
        /// </summary>
        /// <returns>
        /// Object that represent a interval isotherm. If operation fails null reference is returned instead.
        /// </returns>
        public IsothermInterval AddInterval()
        {
            return Add(IsothermType.Interval) as IsothermInterval;
        }

        /// <summary>
        /// Add a new isotherm to the collection.
        /// </summary>
        /// <param name="type">
        /// Isotherm type.
        /// </param>
        /// <returns>
        /// Object that represent an isotherm. If operation fails null reference is returned instead.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="type"/> is out of range.
        /// </exception>
        internal Isotherm Add(IsothermType type)
        {
            // Maps the public type to the native type. Any other value throws before anything is
            // created or stored.
            Valvobex.Cronos.IR.Formats.IsothermType native;
            switch (type)
            {
                case IsothermType.Above:
                    native = Valvobex.Cronos.IR.Formats.IsothermType.Above;
                    break;
                case IsothermType.Below:
                    native = Valvobex.Cronos.IR.Formats.IsothermType.Below;
                    break;
                case IsothermType.Interval:
                    native = Valvobex.Cronos.IR.Formats.IsothermType.Interval;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("IsothermType");
            }
            // Create the isotherm.
            Valvobex.Cronos.Isotherms.Isotherm isotherm = new Valvobex.Cronos.Isotherms.Isotherm();
            isotherm.Type = native;
            // The isotherm is stored only when the current frame supports isotherms. Otherwise
            // null is returned, neither list changes and no Added event is raised.
            IIsotherms img = _irsdk.Frame as IIsotherms;
            if (img == null) 
            {
                return null;
            }
            // The identifier is the smallest free value from 0 upward. For example, with native
            // identifiers 0, 1 and 3 present, the new isotherm gets 2.
            isotherm.Identifier = GetNextId(img.IsothermCollection, 0);
            // The native collection takes the isotherm before the wrapper list does, so both hold
            // it by the time Added is raised.
            img.IsothermCollection.Add(isotherm);
            // Wrap the created isotherm.
            Isotherm wrapped;
            switch (type)
            {
                case IsothermType.Above:
                    wrapped = new IsothermAbove(isotherm);
                    break;
                case IsothermType.Below:
                    wrapped = new IsothermBelow(isotherm);
                    break;
                case IsothermType.Interval:
                    wrapped = new IsothermInterval(isotherm);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("IsothermType");
            }
            // Subscribe to changed events.
            wrapped.Changed += isotherm_Changed;
            _isothermList.Add(wrapped);
            IsothermEventArgs args = new IsothermEventArgs(wrapped);

            // Added is raised only after the wrapper is in the list, so handlers already see it
            // through Count and the enumerator.
            OnAdded(args);

            return wrapped;
        }

        /// <summary>
        /// Clamp the value of <paramref name="id"/> to a feasible value.
        /// </summary>
        /// <param name="isotherms">
        /// Collection of all native isotherms.
        /// </param>
        /// <param name="id">
        /// Desired identifier.
        /// </param>
        /// <returns>
        /// Clamped identifier or <paramref name="id"/>.
        /// </returns>
        private int GetNextId(IEnumerable<IIsotherm> isotherms, int id)
        {
            // The sequence is materialised once, so each recursive call scans an array instead of
            // enumerating the native collection again. Recursion depth grows by one for each
            // consecutive identifier already taken from id upward.
            IIsotherm[] arr = isotherms as IIsotherm[] ?? isotherms.ToArray();
            if (arr.ToArray().Any(isotherm => isotherm.Identifier == id))
            {
                return GetNextId(arr, ++id);
            }
            return id;
        }

        /// <summary>
        /// Propagate isotherm changed event trough the collection item changed event.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void isotherm_Changed(object sender, IsothermEventArgs e)
        {
            OnChanged(e);
        }

        #region Removal methods

        /// <summary>
        /// Remove an isotherm from the collection.
        /// </summary>
        /// <param name="isotherm">
        /// Isotherm to remove.
        /// </param>
        public void Remove(Isotherm isotherm)
        {
            // The match is by Identity, not by reference, so another wrapper object with the same
            // identity removes the stored one. With no match, matched is null, Remove returns
            // false, and nothing else happens and no event is raised.
            Isotherm matched = _isothermList.FirstOrDefault(i => i.Identity == isotherm.Identity);
            if (_isothermList.Remove(matched))
            {
                IIsotherms img = _irsdk.Frame as IIsotherms;
                // The native isotherm is found by an Identifier equal to the wrapper's Identity.
                IIsotherm match = img.IsothermCollection.FirstOrDefault(i => i.Identifier == isotherm.Identity);
                img.IsothermCollection.Remove(match);
                isotherm.Changed -= isotherm_Changed;

                // The event carries the stored wrapper, not the object passed in.
                IsothermEventArgs args = new IsothermEventArgs(matched);

                OnRemoved(args);
            }
        }

        /// <summary>
        /// Remove an isotherm that is engaged by the alarm from the collection.
        /// </summary>
        /// <param name="isotherm">
        /// Isotherm to remove
        /// </param>
        internal void RemoveAlarmIsotherm(Isotherm isotherm)
        {
            // Unlike Remove, this leaves the native isotherm in the frame and raises no Removed
            // event. Only the wrapper list changes.
            Isotherm matched = _isothermList.FirstOrDefault(i => i.Identity == isotherm.Identity);
            if (_isothermList.Remove(matched))
            {
                isotherm.Changed -= isotherm_Changed;
            }
        }

        /// <summary>
        /// Empty the collection of isotherms.
        /// </summary>
        public void Clear()
        {
            // Handlers are detached and the args collected first, and Removed is raised only after
            // the list is emptied. Handlers therefore see an empty collection, and a handler that
            // touches the collection cannot disturb the loop over it.
            List<IsothermEventArgs> argsList = new List<IsothermEventArgs>();
            foreach (Isotherm isotherm in _isothermList)
            {
                argsList.Add(new IsothermEventArgs(isotherm));
                isotherm.Changed -= isotherm_Changed;
            }
            _isothermList.Clear();

            foreach (IsothermEventArgs args in argsList)
            {
                OnRemoved(args);
            }

            // The native list is cleared last, and only when the frame supports isotherms.
            // Otherwise only the wrapper list is emptied.
            IIsotherms img = _irsdk.Frame as IIsotherms;
            if (img != null) img.IsothermCollection.Clear();
        }

        #endregion

        /// <summary>
        /// Determines whether an element is in the collection.
        /// </summary>
        /// <param name="isotherm">
        /// Isotherm to check for.
        /// </param>
        /// <returns>
        /// Boolean value that indicate if <paramref name="isotherm"/> is in the collection.
        /// </returns>
        public bool Contains(Isotherm isotherm)
        {
            // This uses the list's default equality for Isotherm, not the Identity match that
            // Remove uses.
            return _isothermList.Contains(isotherm);
        }

        #region Events

        /// <summary>
        /// When an isotherm has been added to the collection.
        /// </summary>
        public event EventHandler<IsothermEventArgs> Added;

        /// <summary>
        /// When a value in the isotherm has been changed.
        /// </summary>
        public event EventHandler<IsothermEventArgs> Changed;

        /// <summary>
        /// When an isotherm has been removed from the collection.
        /// </summary>
        public event EventHandler<IsothermEventArgs> Removed;

        /// <summary>
        /// Raise the Added event and notify subscribers.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected void OnAdded(IsothermEventArgs e)
        {
            // The delegate is copied to a local, so an unsubscribe between the null check and the
            // call cannot make the call fail on null.
            EventHandler<IsothermEventArgs> handler = Added;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raise the Changed event and notify subscribers.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected void OnChanged(IsothermEventArgs e)
        {
            EventHandler<IsothermEventArgs> handler = Changed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raise the Removed event and notify subscribers.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected void OnRemoved(IsothermEventArgs e)
        {
            EventHandler<IsothermEventArgs> handler = Removed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region IEnumerable<Isotherm> implementation

        /// <summary>
        /// Return a strongly typed enumerator over the isotherm collection.
        /// </summary>
        /// <returns>
        /// An enumerator over the isotherm collection.
        /// </returns>
        public IEnumerator<Isotherm> GetEnumerator()
        {
            return _isothermList.GetEnumerator();
        }

        /// <summary>
        /// Return a non typed enumerator over the isotherm collection.
        /// </summary>
        /// <returns>
        /// An enumerator over the isotherm collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Load isotherms from image.
        /// </summary>
        internal void LoadFromImage()
        {
            // Rebuilds the wrappers from the current frame's native isotherms without raising
            // Added or Removed. The frame is expected to implement IIsotherms, because its
            // collection is enumerated directly.
            _isothermList.Clear();
            IIsotherms img = _irsdk.Frame as IIsotherms;

            foreach (IIsotherm isotherm in img.IsothermCollection)
            {
                Isotherm wrapped;
                switch (isotherm.Type)
                {
                    case Valvobex.Cronos.IR.Formats.IsothermType.Above:
                        wrapped = new IsothermAbove(isotherm);
                        break;
                    case Valvobex.Cronos.IR.Formats.IsothermType.Below:
                        wrapped = new IsothermBelow(isotherm);
                        break;
                    case Valvobex.Cronos.IR.Formats.IsothermType.Interval:
                        wrapped = new IsothermInterval(isotherm);
                        break;
                    default:
                        // An unknown native type throws partway through, and the wrappers created
                        // before it stay in the list.
                        throw new ArgumentOutOfRangeException();
                }
                wrapped.Changed += isotherm_Changed;
                _isothermList.Add(wrapped);
            }
        }

        /// <summary>
        /// Get Isotherm object with match isotherm identifier number.
        /// </summary>
        /// <param name="identity">
        /// Identity number.
        /// </param>
        /// <returns>
        /// Matching isotherm or null reference if no match can be made.
        /// </returns>
        internal Isotherm GetByIdentity(int identity)
        {
            // Linear scan that returns the first wrapper with the given identity, or null when
            // none matches.
            foreach (Isotherm isotherm in _isothermList)
            {
                if (isotherm.Identity == identity)
                {
                    return isotherm;
                }
            }
            return null;
        }
    }
}
