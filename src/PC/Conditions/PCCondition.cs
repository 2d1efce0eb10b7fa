namespace PC.Conditions
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.Linq;
	using PC.Citizens;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// What conditions are checked for: an event, a quest or a comment. Its variables hold the flags
	/// set by hand and the results of the checks that set the context.
	/// </summary>
	public interface IConditionContext
	{
		Dictionary<string, object> ContextVariables { get; }
		string GetContextId();
	}

	public static class EConditionContext
	{
		public static string DebugString(IConditionContext context) =>
			$"Context [{context.GetContextId()}]: " + string.Join(", ", context.ContextVariables.Select(v => $"{v.Key}={v.Value}"));
	}

	/// <summary>
	/// A kind of condition. Citizens: the number of citizens of the tribes named before the operator
	/// (of all tribes when none is) compared with the number after it. Manual: fulfilled by hand, in
	/// the context. The autofill mode tells the tools how the condition is filled in.
	/// </summary>
	[CreateAssetMenu(fileName = "Condition", menuName = "PC/Conditions/Condition")]
	public class PCCondition : VMScriptableObject
	{
		public enum EConditionType { Citizens, Manual }

		public enum ConditionAutofillModeType { Auto, Manual, JustManualLog, OverridenAuto }

		public enum EOperator { Equal, NotEqual, Less, LessOrEqual, Greater, GreaterOrEqual }

		[Inject] private PCCitizenManager CitizenManager;

		[field: SerializeField] public EConditionType ConditionType { get; private set; }
		[field: SerializeField] public ConditionAutofillModeType AutofillMode { get; private set; }

		public static string ToString(EOperator conditionOperator) => conditionOperator switch
		{
			EOperator.Equal => "==",
			EOperator.NotEqual => "!=",
			EOperator.Less => "<",
			EOperator.LessOrEqual => "<=",
			EOperator.Greater => ">",
			_ => ">=",
		};

		public bool TryToCheckCondition(PCConditionDescription description, IConditionContext context)
		{
			if (this.ConditionType == EConditionType.Manual)
				return context.ContextVariables.TryGetValue(description.Id, out var fulfilled) && (bool)fulfilled;

			int comparison = ((float)this.CountCitizens(description)).CompareTo(float.Parse(description.ValuesAfterOperator[0], CultureInfo.InvariantCulture));
			return description.Operator switch
			{
				EOperator.Equal => comparison == 0,
				EOperator.NotEqual => comparison != 0,
				EOperator.Less => comparison < 0,
				EOperator.LessOrEqual => comparison <= 0,
				EOperator.Greater => comparison > 0,
				_ => comparison >= 0,
			};
		}

		/// <summary>
		/// Only a manual condition is fulfilled by hand.
		/// </summary>
		public bool TryFullfillCondition(PCConditionDescription description, IConditionContext context) => this.TrySetFulfilled(description, context, true);

		public bool TryUnfullfillCondition(PCConditionDescription description, IConditionContext context) => this.TrySetFulfilled(description, context, false);

		public string GetLog(PCConditionDescription description, IConditionContext context) =>
			this.ConditionType == EConditionType.Manual
				? $"fulfilled by hand: {this.TryToCheckCondition(description, context)}"
				: $"{this.CountCitizens(description)} citizens {ToString(description.Operator)} {description.ValuesAfterOperator[0]}";

		private bool TrySetFulfilled(PCConditionDescription description, IConditionContext context, bool fulfilled)
		{
			if (this.ConditionType != EConditionType.Manual)
				return false;
			context.ContextVariables[description.Id] = fulfilled;
			return true;
		}

		private int CountCitizens(PCConditionDescription description) =>
			this.CitizenManager.GetState().Tribes
				.Where(tribe => description.ValuesBeforeOperator.Count == 0 || description.ValuesBeforeOperator.Contains(tribe.name))
				.Sum(tribe => tribe.Citizens.Count);
	}

	/// <summary>
	/// A condition as an event, quest or comment uses it, under its own id.
	/// </summary>
	[Serializable]
	public class PCConditionDescription
	{
		public string Id;
		public string Target;
		public string TargetId;
		public PCCondition Condition;
		public PCCondition.EOperator Operator;
		public List<string> ValuesBeforeOperator = new List<string>();
		public List<string> ValuesAfterOperator;

		public PCCondition.EConditionType ConditionType => this.Condition.ConditionType;

		public string GetLog(IConditionContext context) => this.Condition.GetLog(this, context);
	}
}
