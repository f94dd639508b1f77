namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// 公用数据访问接口（CommonDao 的方法都是静态的）
    /// </summary>
    public interface ICommonDao
    {
    }
}
