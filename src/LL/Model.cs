using System.Collections.Generic;

namespace LL.Model
{
    /// <summary>
    /// 打印机 (a stored printer): Property is its port, IsUsed "1" on and "0" off, width "58" or "80".
    /// </summary>
    public class t_service_PrintMT
    {
        public string id { get; set; }
        public string PrintName { get; set; }
        public string Property { get; set; }
        public string IsUsed { get; set; }
        public string width { get; set; }
    }

    /// <summary>
    /// 打印配置 (one ticket setting of a printer): ToType shop, customer, delivery or kitchen; Times the copies.
    /// </summary>
    public class t_service_PrinterToSet
    {
        public string id { get; set; }
        public string printerID { get; set; }
        public string ToType { get; set; }
        public string Times { get; set; }
    }

    /// <summary>
    /// 订单列表. The fields are strings, as the page sends some of them as a number in one order and
    /// as a string in another.
    /// </summary>
    public class t_service_Order
    {
        public List<Order> data { get; set; }
    }

    public class Order
    {
        public string order_from { get; set; }
        public string order_no { get; set; }
        public string day_number { get; set; }
        public string name { get; set; }
        public string mobile { get; set; }
        public string address { get; set; }
        public string memo { get; set; }
        public string order_amt { get; set; }
        public string sendout_amt { get; set; }
        public string pack_amt { get; set; }
        public string pay_amt { get; set; }
        public string appointment_time { get; set; }
        public string create_time { get; set; }
        public List<OrderDetail> detail { get; set; }
    }

    public class OrderDetail
    {
        public string product_name { get; set; }
        public string price { get; set; }
        public string num { get; set; }
    }
}
