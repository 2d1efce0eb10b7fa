/*
 * Turns a set of condition descriptions into one boolean by putting each condition's result into
 * the dependency expression.
 */
namespace PC.Conditions
{
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Checks conditions and evaluates their dependencies: an expression over the conditions' ids
	/// with AND, OR, NOT and parentheses.
	/// </summary>
	public class PCConditionManager : VMScriptableObject
	{
		public bool CheckConditions(IEnumerable<PCConditionDescription> descriptions, string dependencies, IConditionContext context) =>
			this.CheckConditions(descriptions, dependencies, context, out _);

		public bool CheckConditions(IEnumerable<PCConditionDescription> descriptions, string dependencies, IConditionContext context,
			out IReadOnlyDictionary<string, object> results)
		{
			// Keyed by description Id, so two descriptions with the same Id make ToDictionary
			// throw.
			var values = descriptions.ToDictionary(description => description.Id, description => (object)description.Condition.TryToCheckCondition(description, context));
			results = values;
			// Each word that is a condition Id becomes True or False and other words stay: with A
			// true and B false, "A AND NOT B" becomes "True AND NOT False", which computes to
			// true.
			string expression = Regex.Replace(dependencies, @"\w+", id => values.TryGetValue(id.Value, out var value) ? value.ToString() : id.Value);
			return (bool)new DataTable().Compute(expression, null);
		}
	}
}
