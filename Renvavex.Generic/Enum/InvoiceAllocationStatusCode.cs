/*
 * Allocation status codes: 100 and 101 are successes, 201 to 203 are parameter errors.
 */
namespace Renvavex.Generic.Enum
{
    public enum InvoiceAllocationStatusCode
    {
        Success = 100,
        SuccessGet = 101,
        ParameterError = 201,
        ParameterValueError = 202,
        ParameterValidationError = 203,
    }
}
