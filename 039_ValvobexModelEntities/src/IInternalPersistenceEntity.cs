namespace Valvobex.Model.Entities
{
    /// <summary>
    /// Internal extension of a persistence entity that exposes its persistence type as writable
    /// inside this assembly.
    /// </summary>
    internal interface IInternalPersistenceEntity : IPersistenceEntity, IEntity
    {
        /// <summary>
        /// Gets or sets the type of the persistence.
        /// </summary>
        /// <value>
        /// The type of the persistence.
        /// </value>
        PersistenceType InternalPersistenceType
        {
            get;
            set;
        }
    }
}
