/// <summary>
/// Delegate types for RPC results, errors, connections and raw response completion.
/// </summary>
public delegate void CompleteCallBack<T> (T vo);

public delegate void ConnectSuccessCallback (object vo);

public delegate void ErrorCallBack (object vo);

public delegate void ReceiveDataComplete<T> (JsonWebRequest<T> req);
