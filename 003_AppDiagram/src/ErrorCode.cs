/*
 * Lists error codes whose numbers are set explicitly and grouped in blocks by thousands:
 * 1000–1007, 2000–2008, 3000–3006, 4000–4002, 10000–10014 and 11000–11001.
 */
namespace App.Diagram
{
	public enum ErrorCode
	{
		/// <summary>
		/// Each name repeats its own number; an integer outside these blocks still casts to
		/// ErrorCode but matches no named member.
		/// </summary>
		Code1000 = 1000,
		Code1001 = 1001,
		Code1002 = 1002,
		Code1003 = 1003,
		Code1004 = 1004,
		Code1005 = 1005,
		Code1006 = 1006,
		Code1007 = 1007,
		Code2000 = 2000,
		Code2001 = 2001,
		Code2002 = 2002,
		Code2003 = 2003,
		Code2004 = 2004,
		Code2005 = 2005,
		Code2006 = 2006,
		Code2007 = 2007,
		Code2008 = 2008,
		Code3000 = 3000,
		Code3001 = 3001,
		Code3002 = 3002,
		Code3003 = 3003,
		Code3004 = 3004,
		Code3005 = 3005,
		Code3006 = 3006,
		Code4000 = 4000,
		Code4001 = 4001,
		Code4002 = 4002,
		Code10000 = 10000,
		Code10001 = 10001,
		Code10002 = 10002,
		Code10003 = 10003,
		Code10004 = 10004,
		Code10005 = 10005,
		Code10006 = 10006,
		Code10007 = 10007,
		Code10008 = 10008,
		Code10009 = 10009,
		Code10010 = 10010,
		Code10011 = 10011,
		Code10012 = 10012,
		Code10013 = 10013,
		Code10014 = 10014,
		Code11000 = 11000,
		Code11001 = 11001
	}
}
