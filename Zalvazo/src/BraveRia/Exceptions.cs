/*
 * Declares three serializable node-related exception types, each passing its constructor arguments
 * straight to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace BraveRia{

	[Serializable]
	public class EnumNodesException : System.Exception
	{
		/// <summary>
		/// The parameterless form supplies a fixed message from DefaultMsg instead of the
		/// framework's generic default text.
		/// </summary>
		public EnumNodesException() : base(DefaultMsg() ){}
		public EnumNodesException(string message) : base(message) {}
		public EnumNodesException(string message, System.Exception innerException) : base (message, innerException) {}
		/// <summary>
		/// Deserialization constructor used to rebuild the exception from serialized data.
		/// </summary>
		protected EnumNodesException(SerializationInfo info, StreamingContext context) : base(info, context) {}
		static string DefaultMsg(){
			return "Node visitor exception thrown";
		}
	}

	[System.Serializable]
	public class InvalidNodeException : System.Exception {
		/// <summary>
		/// No message is passed here, so the base Exception supplies its own default text.
		/// </summary>
		public InvalidNodeException() { }
		public InvalidNodeException(string str) : base(str) { }
		public InvalidNodeException(string str, System.Exception inner) : base(str, inner) { }
		protected InvalidNodeException(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { } 
	}

	/// <summary>
	/// Thrown when the schema has no node for a tag.
	/// </summary>
	[System.Serializable]
	public class UnknownNodeException : System.Exception {
		/// <summary>
		/// Only a message constructor is offered, so callers must always give text and cannot
		/// attach an inner exception.
		/// </summary>
		public UnknownNodeException(string str) : base(str) { }
		protected UnknownNodeException(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
	}
}
