namespace LocalModels {
    /** 本地文件数据类构建器接口 */
    public interface BeanBuilder {
        // 获取本地文件内容构建出的数据类对象
        LocalBean createBean();

        // 获取本地文件名
        string GetFilename();    
    }
}
