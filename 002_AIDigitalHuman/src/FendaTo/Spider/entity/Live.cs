namespace FendaTo.Spider.entity
{
    #nullable enable

    public enum Live
    {
        init,
        douyin,
        weixin,
        kaishou,
        taobao,
        pinduoduo,
        tiktok,
        baidu,
        jd,
        eosdouyin,
        alibaba,
        anchordouyin,
        buyin,
        vip,
        facebook,
        meituan,
        alipay,
        alibabacontent,
        shopee,
        linkedin,
        reserved0,
        reserved1,
        reserved2,
        vipstore,
        xiaohongshu,
        unknow,
    }
}
