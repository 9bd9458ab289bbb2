/*
 * Records the outcome of one named action: construct it with a name, then call
 * CreateSuccessfulResult with a response or CreateFailingResult with a message.
 */
namespace GALNORA.Objects
{
    public enum OperationResult
    {
        Success,
        Failure
    }

    public class Operation
    {
        private string _name = null;
        private string _message = null;
        /// <summary>
        /// Until a Create method runs, this reads Success, the enum's zero value, while Response
        /// and Message stay null.
        /// </summary>
        private OperationResult _result;
        private object _response = null;

        public Operation(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Message
        {
            get { return _message; }
        }

        public OperationResult Result
        {
            get { return _result; }
        }

        public object Response
        {
            get { return _response; }
        }

        public void CreateSuccessfulResult(object response)
        {
            _result = OperationResult.Success;
            _response = response;
        }

        public void CreateFailingResult(string message)
        {
            _result = OperationResult.Failure;
            _message = message;
        }
    }
}
