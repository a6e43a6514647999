/*
 * Puts row evaluation behind IEvalRowStub, so a caller calls Eval the same way whether the result
 * comes from a delegate or from a fixed value. The predicate and untyped factories first build a
 * Func from an ExpressionNode through Expr, then wrap it like any other delegate.
 */
using System;
using System.Linq.Expressions;


namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering
{
    static class EvalRowStub
    {
        class FuncImpl<TArg, TResult> : IEvalRowStub<TArg, TResult>
        {
            Func<TArg, TResult> Func { get; }
            public FuncImpl(Func<TArg, TResult> func) => Func = func;
            public TResult Eval(TArg argument) => Func.Invoke(argument);
        }
        class ConstImpl<TArg, TResult> : IEvalRowStub<TArg, TResult>
        {
            TResult Value { get; }
            public ConstImpl(TResult value) => Value = value;
            /// <summary>
            /// The argument is ignored, so every call returns the value given to the constructor.
            /// </summary>
            public TResult Eval(TArg argument) => Value;
        }
        public static IEvalRowStub<TArg, TResult> CreateFuncEvaluator<TArg, TResult>(Func<TArg, TResult> func) =>
            new FuncImpl<TArg, TResult>(func);
        public static IEvalRowStub<TArg, TResult> CreateConstEvaluator<TArg, TResult>(TResult value) =>
            new ConstImpl<TArg, TResult>(value);
        /// <summary>
        /// Settings and the property access getter go straight to Expr, which builds the delegate
        /// once, when the evaluator is created.
        /// </summary>
        public static IEvalRowStub<TArg, bool> CreatePredicateEvaluator<TArg>(ExpressionNode node, Func<Expression, string, Expression> propertyAccessGetter, ExpressionNodeToLinqExpressionSettings settings) =>
            CreateFuncEvaluator(Expr.ToPredicate<TArg>(node, propertyAccessGetter, settings));
        public static IEvalRowStub<TArg, object> CreateUntypedEvaluator<TArg>(ExpressionNode node, Func<Expression, string, Expression> propertyAccessGetter, ExpressionNodeToLinqExpressionSettings settings) =>
            CreateFuncEvaluator(Expr.ToUntypedDelegate<TArg>(node, propertyAccessGetter, settings));

    }
}
