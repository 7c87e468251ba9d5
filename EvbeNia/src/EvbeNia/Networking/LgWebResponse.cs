using System;

namespace EvbeNia.Networking
{
    /// <summary>
    /// A class to encapsulate response from HTTP web calls
    /// </summary>
    public class LgWebResponse
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LgWebResponse"/> class, in which all component parts of
        /// HTTP response are specified sent in. The status and
        /// message correspond to respective HTTPResponse values.
        /// </summary>
        /// <param name="status">The HTTPResponse status.</param>
        /// <param name="message">the HTTPResponse message.</param>
        /// <param name="body">Body text of the HTTPResponse.</param>
        /// <param name="cookie">Cookie from HTTPResponse</param>
        public LgWebResponse(String status, String message, String body, String cookie)
        {
            http_message = message;
            http_status = status;
            Text = body;
            // The cookie is stored as one raw string with no parsing.
            SetCookies = cookie;
        }

        /// <summary>
        /// Gets or sets the HTTP result status.
        /// </summary>
        /// <value>A HTTPResponse status string.</value>
        public String http_status
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the HTTP message.
        /// </summary>
        /// <value>A HTTPResponse message string</value>
        public String http_message
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the content text.
        /// </summary>
        /// <value>The body of the HTTPResponse.</value>
        public String Text
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the ID.  A convenient unique ID you can assign to response to keep track of response type.
        /// </summary>
        /// <value>A unique ID the developer can use to designate certain responses.</value>
        public Int32 ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the set cookies.
        /// </summary>
        /// <value>The cookies for the HTTPResponse.</value>
        public String SetCookies
        {
            get;
            private set;
        }

        /// <summary>
        /// ID is never set by the constructor, so it stays 0 until this is called.
        /// </summary>
        public void SetID(Int32 id)
        {
            ID = id;
        }
    }
}
