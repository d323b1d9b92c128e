/*
 * A mutable holder for four public double fields with no behaviour; the empty constructor leaves
 * each field at zero.
 */
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Description of MinMaxNumericValues.
	/// </summary>
	public class MinMaxNumericValues
	{
		public double MinValue;
		public double MaxValue;
		public double MinFrom;
		public double MaxTo;
		
		public MinMaxNumericValues()
		{
		}
	}
}
