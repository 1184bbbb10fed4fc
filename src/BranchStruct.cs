/*
 * Records a chapter together with its completed levels held in one string.
 */
using UnityEngine;

public class BranchStruct {

    // 通关的分支选项章节
    public int chapter;

    // 通关的关卡
    public string completeLevels;
}
