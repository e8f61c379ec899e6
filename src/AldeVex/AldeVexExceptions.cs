/*
 * Defines the exception types used to report distinct failures: an unknown error, invalid
 * credentials, an exceeded device limit, a blocked account, an existing account, an unconfirmed
 * password and unspecified required fields. Each type exposes the same three constructors as
 * Exception (none, a message, or a message with an inner exception) and passes them straight to
 * the base class. A caller can catch one type to handle that case and let the others propagate.
 */
using System;

namespace AldeVex
{
    /// <summary>
    /// Declares no members; the exception types below are separate top-level classes in the
    /// namespace, not nested in this one.
    /// </summary>
    class AldeVexExceptions
    {
    }

    /// <summary>
    /// The Serializable attribute applies to this type only; each class below declares its own
    /// attributes.
    /// </summary>
    [Serializable]
    public class UnknownErrorException : Exception
    {
        public UnknownErrorException() { }
        public UnknownErrorException(string message) : base(message) { }
        public UnknownErrorException(string message, Exception inner)
    : base(message, inner) { }
    }

    public class InvalidCredentialsException : Exception
    {
        public InvalidCredentialsException() { }
        public InvalidCredentialsException(string message) : base(message) { }
        public InvalidCredentialsException(string message, Exception inner)
    : base(message, inner) { }
    }

    public class DeviceLimitExceededException : Exception
    {
        public DeviceLimitExceededException() { }
        public DeviceLimitExceededException(string message) : base(message) { }
        public DeviceLimitExceededException(string message, Exception inner)
    : base(message, inner) { }
    }

    public class AccountBlockedException : Exception
    {
        public AccountBlockedException() { }
        public AccountBlockedException(string message) : base(message) { }
        public AccountBlockedException(string message, Exception inner)
    : base(message, inner) { }
    }

    public class ExistingAccountException : Exception
    {
        public ExistingAccountException() { }
        public ExistingAccountException(string message) : base(message) { }
        public ExistingAccountException(string message, Exception inner)
    : base(message, inner) { }
    }

    public class PasswordNotConfirmedException : Exception
    {
        public PasswordNotConfirmedException() { }
        public PasswordNotConfirmedException(string message) : base(message) { }
        public PasswordNotConfirmedException(string message, Exception inner)
    : base(message, inner) { }
    }
    public class RequredFieldsNotSpecifiedException : Exception
    {
        public RequredFieldsNotSpecifiedException() { }
        public RequredFieldsNotSpecifiedException(string message) : base(message) { }
        public RequredFieldsNotSpecifiedException(string message, Exception inner)
    : base(message, inner) { }
    }
}
