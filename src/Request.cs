/*
 * Request<T> is the base for asynchronous requests. Start runs the subclass's DoHandle as a
 * coroutine, and finished turns true only once that coroutine completes. Subclasses report their
 * outcome through result's protected setter. The class also holds helpers for signing fields and
 * for comma-separated int lists.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public abstract class Request<T>
{
	protected abstract IEnumerator DoHandle ();

	public T result {
		get;
		protected set;
	}

	/// <summary>
	/// Drawn once per request and then reused. The value is in 0..1000000; for example, raw 2000005
	/// gives 3.
	/// </summary>
	protected int seed {
		get {
			if (_seed < 0) {
				byte[] bytes = new byte[4];
				using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider ()) {
					rng.GetBytes (bytes);
				}
				_seed = (int)(System.BitConverter.ToUInt32 (bytes, 0) % 1000001u);
			}
			return _seed;
		}
	}

	int _seed = -1;

	public bool finished {
		get;
		private set;
	}

	public Coroutine Start ()
	{
		return Coroutines.Run (StartImpl ());
	}
	
	private IEnumerator StartImpl ()
	{
		yield return Coroutines.Run (DoHandle ());
		finished = true;
	}

	protected static string GetSignature (params object[] fields)
	{
		StringBuilder signature = new StringBuilder ();
		foreach (object o in fields) {
			// Field texts are joined with no separator, so 12, 3 and "ab" give "123ab" before
			// hashing. A null field throws here.
			signature.Append (o.ToString ());
		}
		return Support.GetHash(signature.ToString());
	}

	protected static string JoinInts(System.Collections.IEnumerable ints) {
		StringBuilder result = new StringBuilder();
		foreach (int i in ints) {
			result.Append(i.ToString()).Append(',');
		}
		int l = result.Length;
		// Drops the trailing comma, so {1,2,3} gives "1,2,3" and an empty list gives "".
		if (l > 1) {
			result.Remove(l-1, 1);
		}
		return result.ToString();
	}

	protected static int[] ParseInts(string str) {
		// An empty string splits into one empty part, which makes int.Parse throw.
		string[] numStrings = str.Split(',');
		int length = numStrings.Length;
		int[] numbers = new int[length];
		for (int i = 0; i < length; i++) {
			numbers[i] = int.Parse(numStrings[i]);
		}
		return numbers;
	}
}
