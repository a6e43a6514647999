/*
 * Exception that records which kind of failure occurred: a connection that could not be opened, or
 * a reply that did not match.
 */
using System;

namespace TallaRen.Vesta.VestaSdk;

sealed class SdkException : Exception
{
    public enum ErrorTypes
    {
        ConnectionFailed,
        WrongAnswer
    }

    public SdkException(ErrorTypes errorType)
    {
        ErrorType = errorType;
    }

    public ErrorTypes ErrorType { get; }
}
