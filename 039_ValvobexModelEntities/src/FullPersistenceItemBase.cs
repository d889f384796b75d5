/*
 * Abstract base that adds identity, naming, image file and timestamp properties to the persistence
 * base. All members are virtual auto-properties, so the class stores values but applies no checks
 * or defaults of its own.
 */
using Valvobex.Model.Entities.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valvobex.Model.Entities
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed, this is necessary")]
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Reviewed, don't see how this can happen with an abstract class...yet.")]
    public abstract class FullPersistenceItemBase : PartialPersistenceItemBase
    {
        #region Fundamental Properties

        public virtual Guid UniqueID { get; set; }

        public virtual string ImageFileName { get; set; }

        public virtual string Name { get; set; }
        
        /// <summary>
        /// Only derived types can set the creation time and its offset, while the modification time
        /// and offset can be written publicly.
        /// </summary>
        public virtual DateTime DateCreated
        {
            get;
            protected set;
        }

        public virtual double DateCreatedOffset
        {
            get;
            protected set;
        }

        public virtual DateTime DateModified
        {
            get;
            set;
        }

        public virtual double DateModifiedOffset
        {
            get;
            set;
        }

        #endregion
    }
}
