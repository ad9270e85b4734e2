/*
 * Produces salted SHA-256 digests as lowercase hex strings and checks an input against a given
 * digest. Awake creates the hasher, so it must run before any hashing.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class HashManager : Singleton<HashManager> 
{
	private SHA256 shaHash;
	private string frontSalt = "Super";
	private string backSalt = "Boise";
	
	
	// Use this for initialization
	private void Awake () 
	{
		shaHash = SHA256.Create();
	}
	
	void Start () 
	{
	}
	
	public string GetSHAHash(string input)
	{
		byte[] result = shaHash.ComputeHash(Encoding.UTF8.GetBytes(frontSalt + input + backSalt));
		
		StringBuilder sb = new StringBuilder();
		
		// Each byte becomes two lowercase hex digits, so every result is 64 characters long.
		for(int i=0; i < result.Length; i++)
			sb.Append(result[i].ToString("x2"));
			
		return sb.ToString();
	}
	
	public bool VerifySHAHash(string input, string hash)
	{
		string hashOfInput = GetSHAHash(input);
		
		// Case is ignored, so an uppercase hex digest still matches.
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		
		if (0 == comparer.Compare(hashOfInput, hash)) 
			return true;
		else
			return false;		
	}
}
