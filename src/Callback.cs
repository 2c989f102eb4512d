// A call with no arguments: popup, ad, social and effect callbacks.
public delegate void Callback();
