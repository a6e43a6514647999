/*
 * Rewrites a filter expression tree so that each day range written as "Prop >= midnight AND Prop <
 * next midnight" becomes a single date comparison. Process dispatches by node type: a NOT over
 * such a pair becomes Prop != date, and inside AND groups each adjacent matching pair becomes Prop
 * == date. In OR groups the matching operands are gathered per property and replaced by one
 * equality or one In node, placed where that property first appeared. Operands of AND and OR that
 * don't match are processed recursively, and every other node is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    internal static class DateTimeExpressionHelper {
        public static ExpressionNode Process(ExpressionNode expression) {
            // A NOT whose operand doesn't match is returned as it is, without recursing into that
            // operand.
            UnaryExpressionNode expr = expression as UnaryExpressionNode;
            if (expr != null && expr.Type == NodeType.LogicalNot)
                return ProcessLogicalNot(expr);
            GroupExpressionNode group = expression as GroupExpressionNode;
            if (group != null) {
                if (group.Type == NodeType.LogicalAnd)
                    return ProcessAndExpression(group);
                if (group.Type == NodeType.LogicalOr)
                    return ProcessOrExpression(group);
            }
            return expression;
        }
        private static ExpressionNode ProcessLogicalNot(UnaryExpressionNode unaryExpression) {
            // Only an operand that is a group of exactly two operands forming one day range is
            // rewritten.
            GroupExpressionNode ge = unaryExpression.Operand as GroupExpressionNode;
            if (ge == null)
                return unaryExpression;
            DateFilterItem dateFilterItem = GetSingleDateFilterItem(ge);
            if (dateFilterItem == null)
                return unaryExpression;
            return Expr.MakeBinary(NodeType.RelationalNotEqual, Expr.Property(dateFilterItem.PropertyName), Expr.Literal(dateFilterItem.Date));
        }
        private static ExpressionNode ProcessAndExpression(GroupExpressionNode groupExpression) {
            List<ExpressionNode> andOperands = new List<ExpressionNode>();
            for(int i = 0; i < groupExpression.Operands.Length; i++) {
                // Checks the pair at i and i+1. On a match, i++ skips the second operand, so the
                // loop's own increment moves past both. Example: [P >= D, P < D+1 day, Q == 5]
                // becomes [P == D, Process(Q == 5)].
                DateFilterItem dateFilterItem = GetSingleDateFilterItem(groupExpression, i);
                if (dateFilterItem != null) {
                    PropertyExpressionNode propertyExpression = Expr.Property(dateFilterItem.PropertyName);
                    andOperands.Add(Expr.MakeBinary(NodeType.RelationalEqual, propertyExpression, Expr.Literal(dateFilterItem.Date)));
                    i++;
                } else
                    andOperands.Add(Process(groupExpression.Operands[i]));
            }
            return Expr.AndAlso(andOperands);
        }
        private static ExpressionNode ProcessOrExpression(GroupExpressionNode groupExpression) {
            // The first pass collects the dates per property name, keeping their operand order.
            Dictionary<string, List<DateTime>> inPropertyDates = new Dictionary<string, List<DateTime>>();
            foreach (var operand in groupExpression.Operands) {
                DateFilterItem dateFilterItem = GetSingleDateFilterItem(operand);
                if (dateFilterItem != null) {
                    List<DateTime> inValues;
                    if (!inPropertyDates.TryGetValue(dateFilterItem.PropertyName, out inValues)) {
                        inValues = new List<DateTime>();
                        inPropertyDates.Add(dateFilterItem.PropertyName, inValues);
                    }
                    inValues.Add(dateFilterItem.Date);
                }
            }
            List<ExpressionNode> orOperands = new List<ExpressionNode>();
            // In the second pass, the first matching operand for a property emits the combined
            // node and clears that property's list. Later matches for the same property find an
            // empty list and are dropped. Example: [range P on D1, Q == 1, range P on D2] becomes
            // [P In (D1, D2), Q == 1].
            foreach (var operand in groupExpression.Operands) {
                DateFilterItem dateFilterItem = GetSingleDateFilterItem(operand);
                if (dateFilterItem == null) {
                    orOperands.Add(Process(operand));
                    continue;
                }
                // The key is always present, because the first pass ran the same match over the
                // same operands.
                List<DateTime> inDatesValues = inPropertyDates[dateFilterItem.PropertyName];
                if (inDatesValues.Count == 0) continue;
                PropertyExpressionNode propertyExpression = Expr.Property(dateFilterItem.PropertyName);
                if (inDatesValues.Count == 1) {
                    orOperands.Add(Expr.MakeBinary(NodeType.RelationalEqual, propertyExpression, Expr.Literal(inDatesValues[0])));
                } else {
                    InExpressionNode inExpression = Expr.In(propertyExpression, inDatesValues.Select(x => Expr.Literal(x)));
                    orOperands.Add(inExpression);
                }
                inDatesValues.Clear();
            }
            return Expr.OrElse(orOperands);
        }
        /// <summary>
        /// Returns a value only when the node is a binary node of the given type and its right
        /// operand is a literal holding a DateTime. Any other literal value gives null.
        /// </summary>
        private static DateTime? GetDateTimeOperand(ExpressionNode expression, NodeType nodeType) {
            BinaryExpressionNode binaryExpression = expression as BinaryExpressionNode;
            if(binaryExpression != null && binaryExpression.Type == nodeType) {
                LiteralExpressionNode literal = binaryExpression.RightOperand as LiteralExpressionNode;
                if(literal != null) {
                    if (literal.Value is DateTime)
                        return (DateTime)literal.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// The property must be the left operand, so reversed forms such as "literal &lt; Prop"
        /// never match.
        /// </summary>
        private static string GetExpressionPropertyName(ExpressionNode expression) {
            BinaryExpressionNode binaryExpression = expression as BinaryExpressionNode;
            if(binaryExpression != null) {
                PropertyExpressionNode propertyExpression = binaryExpression.LeftOperand as PropertyExpressionNode;
                if (propertyExpression != null)
                    return propertyExpression.Name;
            }
            return null;
        }
        /// <summary>
        /// Holds the matched property and the midnight start of the matched day.
        /// </summary>
        class DateFilterItem {
            public DateFilterItem(string propertyName, DateTime date) {
                PropertyName = propertyName;
                Date = date;
            }
            public string PropertyName { get; }
            public DateTime Date { get; }
        }
        private static DateFilterItem GetSingleDateFilterItem(ExpressionNode expression) {
            GroupExpressionNode groupExpression = expression as GroupExpressionNode;
            if(groupExpression != null) {
                if (groupExpression.Operands.Length == 2)
                    return GetSingleDateFilterItem(groupExpression, 0);
            }
            return null;
        }
        private static DateFilterItem GetSingleDateFilterItem(GroupExpressionNode groupExpression, int operandIndex) {
            // Only AND groups qualify, and a following operand must exist. Both operands must name
            // the same non-empty property, the first must be >= a DateTime literal and the second
            // < a DateTime literal, in that order.
            if(groupExpression.Type == NodeType.LogicalAnd && operandIndex >= 0) {
                if(operandIndex < groupExpression.Operands.Length - 1) {
                    var osOperand1 = groupExpression.Operands[operandIndex];
                    var osOperand2 = groupExpression.Operands[operandIndex + 1];
                    string propertyName1 = GetExpressionPropertyName(osOperand1);
                    if (!string.IsNullOrEmpty(propertyName1)) {
                        if (propertyName1 == GetExpressionPropertyName(osOperand2)) {
                            var value1 = GetDateTimeOperand(osOperand1, NodeType.RelationalGreaterOrEqual);
                            var value2 = GetDateTimeOperand(osOperand2, NodeType.RelationalLess);
                            if (value1 != null && value2 != null) {
                                // Requires a time of day of zero. Example: D at 00:00 passes, D at
                                // 06:00 fails.
                                if (value1.Value == value1.Value.Date) {
                                    // The upper bound must be exactly one day after the lower. D+1
                                    // day at 00:00 matches, while D+2 days makes a two-day range
                                    // and is left as is.
                                    if (value2.Value == value1.Value.Date.AddDays(1)) {
                                        return new DateFilterItem(propertyName1, value1.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
