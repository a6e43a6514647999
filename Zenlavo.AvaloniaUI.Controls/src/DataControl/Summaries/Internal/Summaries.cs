using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Summaries.Internal {
	/// <summary>
	/// Base class for all summary types.
	/// </summary>
	public abstract class Summary {
		/// <summary>
		/// Gets the current aggregated value.
		/// </summary>
		/// <returns>The summary value.</returns>
		public abstract object? GetValue();
		/// <summary>
		/// Accumulates a single value into the summary.
		/// </summary>
		/// <param name="value">The value to accumulate.</param>
		public abstract void Accumulate(object? value);

		/// <summary>
		/// Creates a new summary instance based on the specified type.
		/// </summary>
		/// <param name="summaryType">The type of summary to create.</param>
		/// <returns>A summary instance.</returns>
		public static Summary CreateInstance(SummaryItemType summaryType) =>
			summaryType switch {
				SummaryItemType.Count   => new CountSummary(),
				SummaryItemType.Sum     => new SumSummary(),
				SummaryItemType.Average => new AverageSummary(),
				SummaryItemType.Min     => new MinSummary(),
				SummaryItemType.Max     => new MaxSummary(),
				SummaryItemType.Custom  => new CustomSummary(),
				_                       => throw new NotSupportedException()
			};
	}

	/// <summary>
	/// Count summary - counts all rows.
	/// </summary>
	public class CountSummary : Summary {
		private long count;

		/// <inheritdoc />
		public override void Accumulate(object? value) {
			// Every row counts, including rows whose value is null.
			count++;
		}

		/// <inheritdoc />
		public override object? GetValue() => count;
	}

	/// <summary>
	/// Sum summary - adds numeric values.
	/// </summary>
	public class SumSummary : Summary {
		/// <summary>
		/// Stays null when every value is null, so an empty or all-null column shows no sum rather
		/// than zero.
		/// </summary>
		private decimal? sum;

		/// <inheritdoc />
		public override object? GetValue() => sum == null ? null : sum.Value;

		/// <inheritdoc />
		public override void Accumulate(object? value) {
			if (sum == null && value != null) {
				sum = ConvertHelper.ToDecimal(value);
			} else if (sum != null && value != null) {
				// Decimal addition throws OverflowException when the total leaves the decimal
				// range.
				sum += ConvertHelper.ToDecimal(value);
			}
		}
	}

	/// <summary>
	/// Average summary - calculates arithmetic mean.
	/// </summary>
	public class AverageSummary : Summary {

		/// <summary>
		/// Stays null until a non-null value arrives, which keeps count at least 1 whenever
		/// GetValue divides.
		/// </summary>
		private decimal? sum;
		private long count;

		/// <inheritdoc />
		public override object? GetValue() => sum == null ? null : sum.Value / count;
		/// <inheritdoc />
		public override void Accumulate(object? value) {
			// Only non-null values are counted, so nulls are skipped, but DBNull and unparsable
			// strings count as zero and pull the mean down. For 2, null, 4 the average is 6 / 2 =
			// 3.
			if (sum == null && value != null) {
				sum = ConvertHelper.ToDecimal(value);
				count++;
			} else if (sum != null && value != null) {
				sum += ConvertHelper.ToDecimal(value);
				count++;
			}
		}
	}

	/// <summary>
	/// Minimum value summary.
	/// </summary>
	public class MinSummary : Summary {


		private object? value;

		/// <inheritdoc />
		public override void Accumulate(object? value) {
			if (this.value == null && value != null) {
				this.value = value;
			} else if (this.value != null && value != null) {
				// Compare using IComparable if available
				if (this.value is IComparable comparable && comparable.CompareTo(value) > 0) {
					// A current value that is not IComparable is never replaced, so the first
					// non-null value is kept. Boxed values of different types, such as int and
					// long, make CompareTo throw.
					this.value = value;
				}
			}
		}

		/// <inheritdoc />
		public override object? GetValue() => value;
	}

	/// <summary>
	/// Maximum value summary.
	/// </summary>
	public class MaxSummary : Summary {


		private object? value;

		/// <inheritdoc />
		public override void Accumulate(object? value) {
			if (this.value == null && value != null) {
				this.value = value;
			} else if (this.value != null && value != null) {
				// Compare using IComparable if available
				if (this.value is IComparable comparable && comparable.CompareTo(value) < 0) {
					// Same rules as MinSummary, with the comparison reversed.
					this.value = value;
				}
			}
		}

		/// <inheritdoc />
		public override object? GetValue() => value;
	}

	/// <summary>
	/// Custom summary type.
	/// </summary>
	public class CustomSummary : Summary {
		private object? value;

		/// <inheritdoc />
		public override void Accumulate(object? value) {
			// Custom implementation - just takes the last value
			this.value = value;
		}

		/// <inheritdoc />
		public override object? GetValue() => value;
	}

	/// <summary>
	/// Helper class for value conversion.
	/// </summary>
	public static class ConvertHelper {
		/// <summary>
		/// Converts a value to decimal.
		/// </summary>
		public static decimal ToDecimal(object? value) =>
			value switch {
				null          => 0m,
				DBNull        => 0m,
				decimal d     => d,
				int i         => i,
				double d      => (decimal)d,
				float f       => (decimal)f,
				string s      => decimal.TryParse(s, out var result) ? result : 0m,
				IConvertible c => c.ToDecimal(System.Globalization.CultureInfo.InvariantCulture),
				_             => throw new InvalidCastException($"Cannot convert {value.GetType().Name} to decimal")
			};
	}
}
