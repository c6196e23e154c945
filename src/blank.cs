using UnityEngine;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

/// <summary>
/// Called with the result of a server registration attempt.
/// </summary>
public delegate void OnRegCldServer(bool b_result);
