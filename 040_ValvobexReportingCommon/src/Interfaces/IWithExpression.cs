/*
 * Contract for an object that carries an editable expression string.
 */
namespace Valvobex.Reporting.Common.Interfaces
{
    public interface IWithExpression
    {
        string Expression { get; set; }
    }
}
