/*
 * Extends ResponseDto with a typed payload. Either constructor leaves no null status text and
 * starts Data as a fresh T.
 */
namespace UfficioWebMobileApp.ClientServerShared
{
    public class SimpleResponseDto<T>: ResponseDto where T : new()
    {

        public SimpleResponseDto(): base() {
            this.Error = false;
            this.ErrorDescription = "";
            this.Message = "";
            

            this.Data = new T();

        }

        /// <summary>
        /// Runs the parameterless constructor first, so Data is a new T. Only the three status
        /// fields are copied from copyFrom.
        /// </summary>
        public SimpleResponseDto(ResponseDto copyFrom) : this()
        {
            this.Error = copyFrom.Error;
            this.ErrorDescription = copyFrom.ErrorDescription;
            this.Message = copyFrom.Message;
        }

        public T Data { get; set; }

    }
}
