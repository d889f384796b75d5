using System.Collections.Generic;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Delta measurements. The overloads differ in whether each operand is a measurement or the
    /// image itself.
    /// </summary>
    public interface IDeltas
    {
        List<IDeltaT> Deltas { get; }

        /// <summary>
        /// Add a "DeltaT" to the collection. The "DeltaT" must have ValueMembers specified, and DeltaTypes
        /// that is not type Unknown.
        /// </summary>
        /// <param name="deltaT"></param>
        void Add(IDeltaT deltaT);

        /// <summary>
        /// Order matters: the result is operand 1 minus operand 2.
        /// </summary>
        IDeltaT Add(IMeasurement measurement1, ValueMember member1, IMeasurement measurement2, ValueMember member2);
        IDeltaT Add(IMeasurement measurement, ValueMember member, ValueMember imageMember);
        IDeltaT Add(ValueMember imageMember, IMeasurement measurement, ValueMember member);
        IDeltaT Add(ValueMember imageMember1, ValueMember imageMember2);
    }
}
