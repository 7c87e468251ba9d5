/*
 * Enums for a request's progress (Waiting, Reading, Done) and for HTTP verbs, with GET fixed at
 * zero.
 */
using UnityEngine;

namespace HTTP
{
	public enum RequestState
	{
		Waiting,
		Reading,
		Done
	}
}

namespace EvbeNia.Networking
{
	public enum LgHttpMethods
    {
		GET = 0,
		POST,
		PUT,
		DELETE,
	}
}
