// This record holds a transaction stored for later forwarding

namespace TaldeTo
{
	public class StoreAndForwardRecord 
	{
		public int StoredTransactionId;
		public Transact.ProcessTransactionRequest Req;
		public string Signature;
		public string Created;
		public string State;
		public string Filename;
		
		/// <summary>
		/// Req is created before Clear because Clear calls Req.Clear and would fail on null.
		/// </summary>
		public StoreAndForwardRecord() {
			Req = new Transact.ProcessTransactionRequest();
			Clear();
		}

		public void Clear() {
			StoredTransactionId = 0;
			Req.Clear();
			Signature = "";
			Created = "";
			State = "";
			Filename = "";
		}

		////////////  FILE I/O /////////////

		public string ToXML() {
			// FromXML looks tags up by name and takes the first one, and req holds a state tag of
			// its own, so state is written before req.
			string xml = Utility.xml("id", StoredTransactionId.ToString(), true) 
					   + Utility.xml("state", State, true)
					   + Utility.xml("req", Req.ToXML(), true)
					   + Utility.xml("signature", Signature, true)
					   + Utility.xml("created", Created, true)
					   + Utility.xml("filename", Filename, true);
			
			return Utility.xml("StoredTransaction", xml, true);
		}

		public void FromXML(string xml) {
			// Clear first so tags missing from the input leave defaults rather than values from an
			// earlier load.
			Clear();
			StoredTransactionId = Utility.XMLExtractI(xml, "id");
			Req.FromXML(Utility.XMLExtract(xml, "req"));
			Signature = Utility.XMLExtract(xml, "signature");
			Created = Utility.XMLExtract(xml, "created");
			State = Utility.XMLExtract(xml, "state");
			Filename = Utility.XMLExtract(xml, "filename");
		}
	}
}
