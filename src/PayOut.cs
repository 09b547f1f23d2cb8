/*
 * Holds one payout record as plain get/set properties, filled by PayOuts from the service's JSON
 * reply by matching property names; Amount and Date are kept as strings.
 */
using System;
using System.ComponentModel;

namespace PrintApp
{
	[DataObject]
	public class PayOut
	{
		
		public  string TicketPassword
		{
		    get;
		    set;
		}
		public int BranchId
		{
		    get;
		    set;
		}
		public  string AffiliateId
		{
		    get;
		    set;
		}
        public string TicketNumber
        {
            get;
            set;
        }
        public string CurrencyCode
        {
            get;
            set;
        }
		public  string Amount
		{
		    get;
		    set;
		}

        public String Date
        {
            get;
            set;
        }
	}
}
