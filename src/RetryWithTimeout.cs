/*
 * Retries func once a second after each exception, lowering timeout by one per retry. A timeout of
 * 3 allows four attempts before "Timed out".
 */
using System;
using System.Threading.Tasks;

namespace SolsaLin
{
    public static class RetryWithTimeout
    {
        static public Object RetryScope(double timeout, Func<Object> func)
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                if (timeout>0)
                {
                    Task.Delay(1000).Wait();
                    return RetryScope(timeout - 1, func);
                }
                else
                {
                    throw new Exception("Timed out");
                }
  
            }
        }
    }
}
