/*
 * Factory methods that build, but do not throw, the InvalidOperationException instances used to
 * report a malformed or unsupported expression tree. Callers throw the returned value. Each
 * message embeds the offending node type, name, value or argument counts so the failing part of
 * the expression can be located.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;

internal static class ExprExceptionsHelper {
    public static Exception NewUnexpectedNodeTypeException(NodeType nodeType) {
        return new InvalidOperationException($"Unexpected expression node of type {nodeType}");
    }
    public static Exception NewUnexpectedNodeTypeException(ExpressionNode node) {
        // Reports the node only by its Type, so two node classes with the same NodeType give
        // identical messages.
        return NewUnexpectedNodeTypeException(node.Type); 
    }
    public static Exception NewInvalidNumberOfArgumentsException(string objectNameToReport, int providedNumberOfArguments, int expectedNumberOfArguments) {
        return new InvalidOperationException($"Invalid number of arguments ({providedNumberOfArguments}) provided for '{objectNameToReport}'. {expectedNumberOfArguments} expected.");
    }
    /// <summary>
    /// A null maxExpected means no upper bound: with 1 provided and a minimum of 2, a null maximum
    /// gives 'At least 2 expected.', while a maximum of 3 gives 'From 2 to 3 expected.'
    /// </summary>
    public static Exception NewInvalidNumberOfArgumentsException(string objectNameToReport, int providedNumberOfArguments, int minExpected, int? maxExpected) {
        if(maxExpected != null)
            return new InvalidOperationException($"Invalid number of arguments ({providedNumberOfArguments}) provided for '{objectNameToReport}'. From {minExpected} to {maxExpected} expected.");
        return new InvalidOperationException($"Invalid number of arguments ({providedNumberOfArguments}) provided for '{objectNameToReport}'. At least {minExpected} expected.");
    }
    public static Exception NewIifInvalidNumberOfArgumentsException(int providedNumberOfArguments) {
        // Used for Iif, whose argument count must be odd, so the message states that rule instead
        // of a numeric range.
        return new InvalidOperationException($"Invalid number of arguments ({providedNumberOfArguments}) provided for 'Iif'. Odd expected.");
    }
    public static Exception NewUnsupportedLiteralValueException(object? value) {
        // Formatted with the invariant culture so numeric and date literals read the same under
        // any current culture; a null value leaves both the value and its type name empty in the
        // message.
        return new InvalidOperationException(FormattableString.Invariant($"Unsupported literal '{value}' of type '{value?.GetType().FullName}'"));
    }     
    public static Exception NewPropertyNameIsNullOrEmptyException() {
        return new InvalidOperationException($"Property name is null or empty");
    }         
    public static Exception NewUnknownFunctionException(string name) {
        // A null name is rendered as empty quotes.
        return new InvalidOperationException($"Unknown function '{name ?? ""}'");
    }     
    public static Exception NewInvalidFunctionArgumentType(string objectNameToReport, Type? argType) {
        return new InvalidOperationException($"Ivalid type of argument ({argType}) provided for '{objectNameToReport}'");
    }     
    public static Exception NewInvalidFunctionArgumentType(string objectNameToReport, Type? argType, Type? expectedType) {
        return new InvalidOperationException($"Ivalid type of argument ({argType}) provided for '{objectNameToReport}'; expected: ({expectedType})");
    }      
    public static Exception NewInvalidFunctionArgumentValue(string objectNameToReport, object? value) {
        // Uses invariant formatting, as for literals, so the reported value does not depend on the
        // current culture.
        return new InvalidOperationException(FormattableString.Invariant($"Ivalid value '{value}' of type '{value?.GetType()}' provided for '{objectNameToReport}'"));
    }
}
