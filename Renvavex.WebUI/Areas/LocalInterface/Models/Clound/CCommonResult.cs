/*
 * Generic result envelope: an int code, a message and a typed Data payload.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class CCommonResult<T>
    {
        public int Code { get; set; }
        public string Message { get; set; }

        public T Data { get; set; }
    }
}
