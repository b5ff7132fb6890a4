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

        // 调用方使用的名字: 同一平台的别名, 值不变
        None = init,
        kuaishou = kaishou, 快手直播 = kaishou,
        jingdong = jd, 京东直播_小店 = jd,
        eosDouyin = eosdouyin,
        ali = alibabacontent,
        阿里巴巴直播 = alibaba,
        vlp = vip, 唯品会直播 = vip,
        唯品会手机直播 = vipstore,
        fackbook = facebook,
        linkIn = linkedin,
        xiaoHongShu = xiaohongshu, 小红书直播 = xiaohongshu,
        拼多多直播 = pinduoduo,
        淘宝直播 = taobao,
        支付宝直播 = alipay,
        抖音电商_小程序 = meituan,
        快手小店 = buyin,
        百度直播 = baidu, 百家直播 = baidu,
        微信视频号助手 = weixin, wechatLiveHelper = weixin,
    }
}
